/*
 * Links a control's device-type attribute to a capability-type attribute by ids.
 */
namespace Contract.Model
{
    public class LogicalDeviceTypeControlAttributeM
    {
        public int LogicalDeviceTypeControlId { get; set; }

        public int LogicalDeviceTypeAttributeId { get; set; }

        public int CapabilityTypeAttributeId { get; set; }
    }
}
