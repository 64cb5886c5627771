/*
 * Declares Wi-Fi operations keyed by an adapter string: listing adapters and visible SSIDs,
 * reading the connected SSID, connecting and disconnecting.
 */
using System.Collections.Generic;

namespace Contract.Interface
{
    public interface IWiFiService
    {
        IEnumerable<string> GetAdapterIds();

        IEnumerable<string> GetNetworkSSIds(string adapterId);

        string GetConnectedNetworkSSID(string adapterId);

        bool Connect(string adapterId, string sSID, bool requireOpen=false);

        void Disconnect(string adapterId);
    }
}
