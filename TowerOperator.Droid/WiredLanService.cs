/*
 * Lists wired adapters for the shared code by filtering the system's network interfaces;
 * Dependencies registers this class so DependencyService.Get can return it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Contract.Interface;

namespace TowerOperator.Droid
{
    /// <summary>
    /// The wired (Ethernet) adapters that are up, by name.
    /// </summary>
    public class WiredLanService : IWiredLanService
    {
        public IEnumerable<string> GetAdapters()
        {
            // Interfaces that are down or not Ethernet (WiFi, loopback) are left out. With none
            // left the result is an empty array, not null, fixed when the call is made.
            return NetworkInterface.GetAllNetworkInterfaces()
                                   .Where(ni => ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet && ni.OperationalStatus == OperationalStatus.Up)
                                   .Select(ni => ni.Name).ToArray();
        }
    }
}
