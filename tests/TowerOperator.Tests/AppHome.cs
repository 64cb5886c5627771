using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TowerOperator.Tests
{
    /// <summary>
    /// Points HOME and the working folder at a fresh folder, so each test gets its own database
    /// and Downloads folder; Start then starts the app there as the host does.
    /// </summary>
    public static class AppHome
    {
        public static string Fresh()
        {
            var home = Path.Combine(Path.GetTempPath(), "TowerOperator.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.SetCurrentDirectory(home);
            return home;
        }

        public static AndroidHost.Device Start(params string[] args)
        {
            Fresh();
            // An alert an earlier test left open belongs to its app, not to this one.
            while (Xamarin.Forms.Platform.Android.Platform.AnswerAlert(false))
            {
            }
            return AndroidHost.Device.Start(args);
        }

        public static string Run(AndroidHost.Device device, params string[] lines)
        {
            return string.Concat(lines.Select(device.Run));
        }

        /// <summary>Lets the app run until the screen is as wanted, for up to 5 s (or the given tenths), and returns it.</summary>
        public static string Until(AndroidHost.Device device, Func<string, bool> wanted, int tenths = 50)
        {
            var screen = device.Run("show");
            for (var i = 0; i < tenths && !wanted(screen); i++)
                screen = Run(device, "wait 100", "show");
            return screen;
        }

        /// <summary>
        /// Scans the networks and makes "Layout" the home and operating network on 127.0.0.first..last.
        /// </summary>
        public static AndroidHost.Device OnLoopback(int first, int last, string wifi = "Layout")
        {
            var device = Start("--wifi", wifi);
            device.Run("click ScanNetsContinue");
            Until(device, screen => !screen.Contains("ScanNetsPopup"));
            Run(device, "pick NetworkPicker Layout", "type SA1Entry 127", "type SA2Entry 0", "type SA3Entry 0",
                "type StartIPEntry " + first, "type EndIPEntry " + last,
                "pick HomeNetworkPicker Layout", "pick OperatingNetworkPicker Layout", "click SaveSettings", "answer yes");
            return device;
        }

        /// <summary>OnLoopback, then the controllers there scanned on the Controllers tab.</summary>
        public static AndroidHost.Device Scanned(int first, int last)
        {
            var device = OnLoopback(first, last);
            device.Run("click Controller");
            Until(device, screen => screen.Contains("DeviceScan Button"));
            Run(device, "click DeviceScan", "click ScanControllersContinue");
            Until(device, screen => screen.Contains("] 0 Stand-in"));
            return device;
        }
    }
}
