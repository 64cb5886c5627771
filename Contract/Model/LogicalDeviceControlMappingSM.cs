namespace Contract.Model
{
    /// <summary>
    /// Serialisable form of a control mapping. The controller is named by its MAC address, so
    /// an import can find it again; an unmapped control has no controller or channel.
    /// </summary>
    public class LogicalDeviceControlMappingSM
    {
        public int LogicalDeviceId { get; set; }
        public int LogicalDeviceTypeControlId { get; set; }
        public int? ControllerId { get; set; }
        public string ControllerMACAddress { get; set; }
        public int? Channel { get; set; }
    }
}
