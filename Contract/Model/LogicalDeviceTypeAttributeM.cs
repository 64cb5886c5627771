/*
 * Defines one attribute a logical device type has: its id, owning type, name and value type.
 */
namespace Contract.Model
{
    public class LogicalDeviceTypeAttributeM
    {
        public int LogicalDeviceTypeAttributeId { get; set; }

        public int LogicalDeviceTypeId { get; set; }

        public string AttributeName { get; set; }

        public Enum.LogicalDeviceAttributeType AttributeType { get; set; }
    }
}
