/*
 * Names one control defined for a logical device type.
 */
namespace Contract.Model
{
    public class LogicalDeviceTypeControlM
    {
        public int LogicalDeviceTypeControlId { get; set; }

        public string ControlDisplayName { get; set; }

        public int LogicalDeviceTypeId { get; set; }
    }
}
