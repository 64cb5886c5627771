using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Net.Wifi;
using Contract.Interface;

namespace TowerOperator.Droid
{
    /// <summary>
    /// The device's one WiFi adapter, through Android's WifiManager; the networks are those of
    /// its last scan.
    /// </summary>
    public class WiFiService : IWiFiService
    {
        private const string AdapterId = "wlan0";

        private static WifiManager Manager
        {
            get { return (WifiManager)global::Android.App.Application.Context.GetSystemService(Context.WifiService); }
        }

        public IEnumerable<string> GetAdapterIds()
        {
            return Manager.IsWifiEnabled ? new[] { AdapterId } : new string[0];
        }

        public IEnumerable<string> GetNetworkSSIds(string adapterId)
        {
            Manager.StartScan();
            return Manager.ScanResults.Select(sr => sr.SSID).Where(ssid => !String.IsNullOrEmpty(ssid)).Distinct().ToArray();
        }

        public string GetConnectedNetworkSSID(string adapterId)
        {
            return Manager.ConnectionInfo?.SSID?.Trim('"');
        }

        // The app never joins or leaves a network itself.
        public bool Connect(string adapterId, string sSID, bool requireOpen = false)
        {
            throw new NotSupportedException();
        }

        public void Disconnect(string adapterId)
        {
            throw new NotSupportedException();
        }
    }
}
