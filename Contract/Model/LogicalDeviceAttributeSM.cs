/*
 * Same key and raw text value as LogicalDeviceAttributeM, with the attribute's declared type
 * carried alongside.
 */
namespace Contract.Model
{
    public class LogicalDeviceAttributeSM
    {
        public int LogicalDeviceId { get; set; }

        public int LogicalDeviceTypeAttributeId { get; set; }

        public Enum.LogicalDeviceAttributeType AttributeType { get; set; }

        public string RawValue { get; set; }
    }
}
