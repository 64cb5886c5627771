/*
 * Lists the value kinds a logical device attribute can hold: integer, double, string or bool.
 */
namespace Contract.Enum
{
    public enum LogicalDeviceAttributeType
    {
        Integer,
        Double,
        String,
        Bool
    }
}
