/*
 * Describes one control of a logical device for display: its binding to a controller channel, that
 * controller's addresses and command strings, and how device-type attributes map to capability
 * attributes. The second class holds one such attribute mapping.
 */
namespace Contract.Model
{
    using System.Collections.Generic;

    public class LogicalDeviceControlVM
    {
        public int LogicalDeviceId { get; set; }

        public int LogicalDeviceTypeControlId { get; set; }

        public string ControlDisplayName { get; set; }

        public string ControllerDisplayName { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Nullable, like Channel; if either is null, CapabilityFullName is empty.
        /// </summary>
        public int? ControllerId { get; set; }

        public string ControllerIPAddress { get; set; }

        public string MacAddress { get; set; }

        public int? Channel { get; set; }

        /// <summary>
        /// Needs both ControllerId and Channel; controller "Hub" on channel 4 gives "Hub Channel
        /// 4". Uses "Channel", where CapabilityVM.FullDisplayName uses "Chan.".
        /// </summary>
        public string CapabilityFullName
        {
            get
            {
                return
                    (this.ControllerId == null || this.Channel == null)
                        ? string.Empty
                        : this.ControllerDisplayName + " Channel " + Channel;
            }
        }

        public string CapabilityCommand { get; set; }

        public string CapabilitySettingsCommand { get; set; }

        public IEnumerable<LogicalDeviceTypeControlAttributeMappingVM> CapabilityAttributeMappings { get; set; }
    }

    /// <summary>
    /// Links a control's device-type attribute to a capability-type attribute, carrying the names
    /// and types of both sides.
    /// </summary>
    public class LogicalDeviceTypeControlAttributeMappingVM
    {
        public int LogicalDeviceTypeControlId { get; set; }
        public int LogicalDeviceTypeAttributeId { get; set; }
        public string LogicalDeviceAttributeName { get; set; }

        public int CapabilityTypeId { get; set; }
        public string CapabilityAttributeName { get; set; }

        public Enum.LogicalDeviceAttributeType LogicalDeviceAttributeType { get; set; }
        public Enum.CapabilityAttributeType CapabilityAttributeType { get; set; }
    }

}
