/*
 * Lists the value kinds a capability attribute can hold: integer, double, string or bool.
 */
namespace Contract.Enum
{
    public enum CapabilityAttributeType
    {
        Integer,
        Double,
        String,
        Bool
    }
}
