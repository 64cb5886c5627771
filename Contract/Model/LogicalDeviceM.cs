using System;

namespace Contract.Model
{
    /// <summary>
    /// Stored logical device with its type and current state.
    /// </summary>
    public class LogicalDeviceM
    {
        public int LogicalDeviceId { get; set; }
        public string LogicalDeviceName { get; set; }
        public Guid LogicalDeviceKey { get; set; }
        public int LogicalDeviceTypeId { get; set; }
        public int StateId { get; set; }
    }
}
