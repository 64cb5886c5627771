/*
 * States which capability type serves a given control of a logical device type.
 */
namespace Contract.Model
{
    public class LogicalDeviceTypeControlCapabilityM
    {
        public int LogicalDeviceTypeId { get; set; }

        public int LogicalDeviceTypeControlId { get; set; }

        public int CapabilityTypeId { get; set; }
    }
}
