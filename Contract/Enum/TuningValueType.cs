/*
 * Lists the value kinds a tuning value can take: text, integer or boolean.
 */
namespace Contract.Enum
{
    public enum TuningValueType
    {
        Text,
        Integer,
        Boolean
    }
}
