/*
 * Plain data record tying a source connect id and a destination connect id to one state of a
 * logical device type.
 */
namespace Contract.Model
{
    public class LogicalDeviceTypeStateConnectM
    {
        public int LogicalDeviceTypeStateId { get; set; }
        public int LogicalDeviceTypeId { get; set; }
        public int LogicalDeviceTypeSourceConnectId { get; set; }
        public int LogicalDeviceTypeDestConnectId { get; set; }
    }
}
