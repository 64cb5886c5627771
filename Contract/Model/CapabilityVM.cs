/*
 * Carries one controller channel's capability for display, joining controller ids and network
 * addresses, Wi-Fi SSid, command strings and tuning entries into one object.
 */
namespace Contract.Model
{
    using System.Collections.Generic;
    using ViewModel.Devices;

    public class CapabilityVM : BaseVM
    {
        public int CapabilityId { get; set; }

        public int ControllerId { get; set; }

        public int ControllerChannel { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Joins name and channel, so a DisplayName of "Relay" on channel 3 gives "Relay Chan. 3";
        /// a null name gives " Chan. 3".
        /// </summary>
        public string FullDisplayName { get { return DisplayName + " Chan. " + ControllerChannel; } }

        public IEnumerable<CapabilityTuningVM> Tunings { get; set; }

        public int CapabilityTypeId { get; set; }

        public string MacAddress { get; set; }

        public string ControllerIPAddress { get; set; }

        public string SSid { get; set; }

        public string Command { get; set; }

        public string SettingsCommand { get; set; }
    }
}
