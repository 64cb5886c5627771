/*
 * Binds one control of a logical device to a controller channel by ids.
 */
namespace Contract.Model
{
    public class LogicalDeviceControlMappingM
    {
        public int LogicalDeviceId { get; set; }
        public int LogicalDeviceTypeControlId { get; set; }

        public int ControllerId { get; set; }
        public int Channel { get; set; }
    }
}
