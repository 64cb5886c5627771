/*
 * Exposes the inherited string RawValue as an integer. Reading parses RawValue and gives 0 when it
 * is not a valid int, so "abc" and "0" both read as 0. Writing stores the value's ToString text.
 */
namespace Contract.Model
{
    public class LogicalDeviceIntegerAttributeVM : LogicalDeviceAttributeVM
    {
        public int AttributeValue
        {
            get
            {
                int returnValue;
                var result = int.TryParse(RawValue, out returnValue);
                return result ? returnValue : 0;
            }
            set
            {
                RawValue = value.ToString();
            }
        }
    }
}
