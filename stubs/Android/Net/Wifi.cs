// Stand-in for Android's Android.Net.Wifi.WifiManager, written for this project. The networks in
// range are the SSIDs the host is given (AvailableSsids; none by default).
using System.Collections.Generic;
using System.Linq;

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        /// <summary>Host: the SSIDs in range (e.g. from the host's --wifi option).</summary>
        public static List<string> AvailableSsids { get; } = new List<string>();

        /// <summary>Host: the SSID this device is connected to, or null.</summary>
        public static string ConnectedSsid { get; set; }

        internal WifiManager()
        {
        }

        public bool IsWifiEnabled => true;

        /// <summary>Asks for a scan; the results are the networks in range at the time they are read.</summary>
        public bool StartScan()
        {
            return true;
        }

        public IList<ScanResult> ScanResults
        {
            get
            {
                lock (AvailableSsids)
                    return AvailableSsids.Select(ssid => new ScanResult(ssid)).ToList();
            }
        }

        public WifiInfo ConnectionInfo => new WifiInfo(ConnectedSsid);
    }

    public class ScanResult : Java.Lang.Object
    {
        internal ScanResult(string ssid)
        {
            SSID = ssid;
        }

        public string SSID { get; }
    }

    public class WifiInfo : Java.Lang.Object
    {
        internal WifiInfo(string ssid)
        {
            // As on Android: the name in double quotes, or "<unknown ssid>" when not connected.
            SSID = ssid == null ? "<unknown ssid>" : "\"" + ssid + "\"";
        }

        public string SSID { get; }
    }
}
