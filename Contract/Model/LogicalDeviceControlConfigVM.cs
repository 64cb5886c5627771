/*
 * Extends a control's view data with the capabilities it may be bound to and their labels.
 */
namespace Contract.Model
{
    using System.Collections.Generic;
    using System.Linq;

    public class LogicalDeviceControlConfigVM : LogicalDeviceControlVM
    {
        public IEnumerable<CapabilityVM> AvailableControllers { get; set; }

        public IEnumerable<string> AvailableControllerFullNames
        {
            get
            {
                // Select throws ArgumentNullException if AvailableControllers is null; a channel 2
                // "Dimmer" capability yields "Dimmer Chan. 2".
                return this.AvailableControllers.Select(ac => ac.FullDisplayName);
            }
        }
    }
}
