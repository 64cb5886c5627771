/*
 * Describes a named state of a logical device type. The view form adds the state's attribute
 * values, connects and transitions, while the plain model keeps only the ids and the name.
 */
namespace Contract.Model
{
    using System.Collections.Generic;

    public class LogicalDeviceTypeStateVM
    {
        public int LogicalDeviceTypeStateId { get; set; }

        public int LogicalDeviceTypeId { get; set; }

        public string StateName { get; set; }

        public IEnumerable<LogicalDeviceTypeStateAttributeValueM> AttributeValues { get; set; }

        public IEnumerable<LogicalDeviceTypeStateConnectM> Connects { get; set; }

        public IEnumerable<LogicalDeviceTypeStateTransitionM> Transitions { get; set; }
    }

    public class LogicalDeviceTypeStateM
    {
        public int LogicalDeviceTypeStateId { get; set; }

        public int LogicalDeviceTypeId { get; set; }

        public string StateName { get; set; }
    }
}
