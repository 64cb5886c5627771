/*
 * Data-only shapes for a set of logical devices, each carrying an id, a type id, a name, a key,
 * attributes and control mappings.
 */
using System.Collections.Generic;

namespace Contract.Model
{
	public class DevicesSM
	{
		public IEnumerable<LogicalDeviceSM> LogicalDevices { get; set; }
	}

	public class LogicalDeviceSM
	{
		public int LogicalDeviceId { get; set; }
		public int LogicalDeviceTypeId { get; set; }
		public string LogicalDeviceName { get; set; }
		public IEnumerable<LogicalDeviceAttributeSM> Attributes { get; set; }
        public System.Guid LogicalDeviceKey { get; set; }
        public IEnumerable<LogicalDeviceControlMappingSM> ControlMappings { get; set; }
    }
}
