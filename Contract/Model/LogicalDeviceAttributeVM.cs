/*
 * Shows one logical device attribute with its name and type next to the ids and raw text value.
 */
namespace Contract.Model
{
    public class LogicalDeviceAttributeVM
    {
        public int LogicalDeviceId { get; set; }

        public int LogicalDeviceTypeAttributeId { get; set; }

        public string AttributeName { get; set; }

        public Enum.LogicalDeviceAttributeType AttributeType { get; set; }

        public string RawValue { get; set; }
    }
}
