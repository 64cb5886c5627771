/*
 * Plain data record for a transition from a begin state to an end state of a logical device type,
 * with a TapFunction string.
 */
namespace Contract.Model
{
    public class LogicalDeviceTypeStateTransitionM
    {
        public int LogicalDeviceTypeBeginStateId { get; set; }
        public int LogicalDeviceTypeEndStateId { get; set; }
        public string TapFunction { get; set; }
        public int LogicalDeviceTypeId { get; set; }
    }
}
