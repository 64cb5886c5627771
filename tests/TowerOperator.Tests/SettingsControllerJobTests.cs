/*
 * Drives the Settings and Controllers tabs on the host, starting from the AppHome helpers:
 * OnLoopback prepares a saved network that spans the given last address parts, and Scanned also
 * scans it. The restart test quits the app and starts a new one with AndroidHost.Device.Start, to
 * see what was kept. StandInController instances built with the shared Channels map answer the
 * scans. Their properties and GetValue show what the app sent them. Results are read from "show"
 * dumps and ALERT lines, and each controller is disposed by its using block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Controller;
using Xunit;
using static TowerOperator.Tests.AppHome;
using Looper = Android.OS.Looper;

namespace TowerOperator.Tests
{
    /// <summary>
    /// The Settings and Controllers jobs through MainActivity on the host, against stand-in
    /// controllers on 127.0.0.31 and up.
    /// </summary>
    public class SettingsControllerJobTests
    {
        // A power district on channel 1 (selected first) and a turnout on channel 2.
        static readonly Dictionary<int, int> Channels = new Dictionary<int, int> { { 1, 30 }, { 2, 10 } };

        [Fact]
        public void ScannedNetworkAndSettingsAreKeptOverARestart()
        {
            // OnLoopback(31, 32) gives the saved network the address span 31 to 32; after the
            // restart it appears as StartIPEntry "31" and EndIPEntry "32".
            var device = OnLoopback(31, 32);
            // "quit" ends this app after the save. The new start below can then only show values
            // that were written to storage.
            Run(device, "click SettingsGeneral", "pick WifiTimeoutPicker 2000", "pick PowerOffDisconnectPicker Yes",
                "pick AllowUnimpMapConnectPicker Yes", "pick DisconnectedPowerChangePicker Yes", "click SaveSettings", "answer yes", "quit");

            device = AndroidHost.Device.Start("--wifi", "Layout");
            // The General settings are dumped from the Setting tab, and the Networks page is
            // dumped separately, before the checks.
            var general = Run(device, "click Setting", "show");
            var networks = Run(device, "click SettingsNetworks", "show");

            foreach (var shown in new[] { "WifiTimeoutPicker Picker \"2000\"", "PowerOffDisconnectPicker Picker \"Yes\"", "AllowUnimpMapConnectPicker Picker \"Yes\"",
                                          "DisconnectedPowerChangePicker Picker \"Yes\"" })
                Assert.Contains(shown, general);
            foreach (var shown in new[] { "NetworkPicker Picker \"Layout\"", "NetTypePicker Picker \"Infrastructure AP\"", "SA1Entry Entry \"127\"", "SA2Entry Entry \"0\"",
                                          "SA3Entry Entry \"0\"", "StartIPEntry Entry \"31\"", "EndIPEntry Entry \"32\"", "HomeNetworkPicker Picker \"Layout\"", "OperatingNetworkPicker Picker \"Layout\"" })
                Assert.Contains(shown, networks);
            Assert.Empty(device.Crashes);
        }

        [Fact]
        public void ForgettingANetworkLeavesTheOthersAsSaved()
        {
            // The third argument saves two networks, Yard and Layout, so that forgetting one
            // leaves another to check.
            var device = OnLoopback(31, 32, "Yard,Layout");
            Run(device, "click SettingsNetworks", "pick NetworkPicker Yard", "click ForgetNetwork");
            var screen = Run(device, "answer yes", "wait 300", "show");

            // No "Yard" may appear anywhere on the screen, while Layout keeps its subnet parts and
            // start address.
            Assert.DoesNotContain("Yard", screen);
            Assert.Contains("NetworkPicker Picker \"Layout\"", screen);
            Assert.Contains("SA1Entry Entry \"127\"", screen);
            Assert.Contains("StartIPEntry Entry \"31\"", screen);
        }

        [Fact]
        public void ScanListsTheControllersOnLineWithTheirCapabilities()
        {
            using (var first = new StandInController("127.0.0.31", Channels))
            using (var second = new StandInController("127.0.0.32", Channels))
            {
                first.Start();
                second.Start();
                // Both controllers are started before the scan, so each one answers and is listed
                // with its own index, 0 and 1.
                var device = Scanned(31, 32);
                var screen = device.Run("show");

                Assert.Contains("[ ] 0 Stand-in 127.0.0.31 | On-line", screen);
                Assert.Contains("[ ] 1 Stand-in 127.0.0.32 | On-line", screen);
                // Both controllers share Channels, so their capabilities are listed by channel:
                // the power district on Chan. 1 and the turnout on Chan. 2.
                Assert.Contains("0 Power District Control Chan. 1", screen);
                Assert.Contains("1 Switch M/C Control Chan. 2", screen);
                Assert.DoesNotContain("No controllers found", screen);
                // Progress was reported: the last report is one probe short of the total.
                Assert.Equal(0.5, Looper.MainLooper.Invoke(() => ((Xamarin.Forms.ProgressBar)device.Find("ScanControllersProgress")).Progress));
                Assert.Empty(device.Crashes);
            }
        }

        [Fact]
        public void SelectingAControllerAndACapabilityShowsTheirDetails()
        {
            using (var first = new StandInController("127.0.0.31", Channels))
            using (var second = new StandInController("127.0.0.32", Channels) { RestartCount = 3, FirmwareVersion = "2.1.0", HomeSSID = "Shed" })
            {
                first.Start();
                second.Start();
                // The current offset on channel 1 is set before the scan, so the capability
                // details can read 7 back from the controller.
                second.SetValue(1, "crOff", 7);
                var device = Scanned(31, 32);
                // Controller index 1 is the second controller. Capability 0 is channel 1, the
                // first entry in Channels.
                var screen = Run(device, "select ControllersList 1", "wait 300", "select CapabilitiesList 0", "wait 300", "show");

                Assert.Contains("SelectedControllerName1 Label \"Stand-in 127.0.0.32\"", screen);
                foreach (var value in new[] { "10000032", "2.1.0", "3", "Shed" })
                    Assert.Matches("Label \"" + value + "\"", screen);
                // This is a regular expression, so the parentheses are escaped. The tuning's label
                // must be followed on the next line by a label holding its value, 7.
                Assert.Matches("Label \"Current Offset \\(0-100\\)\".*\\n.*Label \"7\"", screen);
            }
        }

        [Fact]
        public void ChangesToAControllerReachIt()
        {
            using (var controller = new StandInController("127.0.0.31", Channels) { RestartCount = 5 })
            {
                controller.Start();
                var device = Scanned(31, 31);

                // The restart count starts at 5, and the clear button resets it on the controller
                // to 0.
                Run(device, "click RestartCountClear", "wait 500");
                Assert.Equal(0, controller.RestartCount);
                Run(device, "type NewNameEntry Siding", "type NewSerialNumberEntry 12345678", "click ControllerTuningsApply", "wait 500");
                Assert.Equal(("Siding", 12345678), (controller.Name, controller.SerialNumber));
                // Tunings are typed into the entry found by its label text. ApplyTunings first
                // shows a confirm alert, and the value reaches channel 1 only after "answer yes".
                Assert.Contains("ALERT Tunings sent", Run(device, "type \"Current Offset (0-100)\" 42", "click ApplyTunings"));
                Run(device, "answer yes", "wait 500");
                Assert.Equal(42, (int)controller.GetValue(1, "crOff"));

                // A factory restore resets the name typed above to the scanned one and sets the
                // current offset back to 0.
                Assert.Contains("ALERT Restore factory settings", device.Run("click \"Restore factory settings\""));
                Run(device, "answer yes", "wait 500");
                Assert.Equal(("Stand-in 127.0.0.31", 0), (controller.Name, (int)controller.GetValue(1, "crOff")));

                // Only a password is typed here. The controller still ends up with the SSID
                // "Layout", the test network's name, together with that password.
                Run(device, "type NewPasswordEntry secret1", "click HomeNetDetailsApply", "answer yes", "wait 500");
                Assert.Equal(("Layout", "secret1"), (controller.HomeSSID, controller.HomePassword));
                Run(device, "click HomeNetClearApply", "answer yes", "wait 500");
                Assert.Equal("", controller.HomeSSID);
                Assert.Empty(device.Crashes);
            }
        }

        [Fact]
        public void ExportForgetImportAndClearAllControllers()
        {
            using (var first = new StandInController("127.0.0.31", Channels))
            using (var second = new StandInController("127.0.0.32", Channels))
            {
                first.Start();
                second.Start();
                var device = Scanned(31, 32);

                // Continuing with an empty file name is refused, and the message is shown on the
                // export popup.
                Assert.Contains("ExportControllersMessage Label \"File name cannot be empty.\"", Run(device, "click ExportControllers", "click ExportControllersContinue", "wait 300", "show"));
                Run(device, "type ExportControllersFileNameTextBox yard", "click ExportControllersContinue", "wait 300");
                // The export is written as yard.toc under Download in the HOME directory.
                Assert.True(File.Exists(Path.Combine(System.Environment.GetEnvironmentVariable("HOME"), "Download", "yard.toc")));

                // Forgetting controller 0 removes it from the list, and the remaining controller
                // moves up to index 0.
                var screen = Run(device, "select ControllersList 0", "click ForgetController", "click ForgetControllerContinue", "wait 300", "show");
                Assert.DoesNotContain("Stand-in 127.0.0.31", screen);
                Assert.Contains("[ ] 0 Stand-in 127.0.0.32", screen);

                // The import list offers the file exported above. Importing it brings back the
                // forgotten controller, and both show as on-line again.
                Assert.Contains("[ ] 0 yard", Run(device, "click ImportControllers", "show"));
                screen = Run(device, "select ControllerImportFiles yard", "click ImportControllersContinue", "wait 500", "show");
                Assert.Contains("Stand-in 127.0.0.31 | On-line", screen);
                Assert.Contains("Stand-in 127.0.0.32 | On-line", screen);

                // Clearing removes every controller and shows the empty-list message.
                screen = Run(device, "click ClearControllers", "click ClearControllerContinue", "wait 300", "show");
                Assert.DoesNotContain("Stand-in", screen);
                Assert.Contains("No controllers found", screen);
                Assert.Empty(device.Crashes);
            }
        }

        [Fact]
        public void ATuningOutOfItsRangeIsRefusedWithTheMessage()
        {
            using (var controller = new StandInController("127.0.0.31", Channels))
            {
                controller.Start();
                var device = Scanned(31, 31);

                // 150 is above the stated range of 0 to 100. The alert text is kept from this
                // call, before the answer is given.
                var alert = Run(device, "type \"Current Offset (0-100)\" 150", "click ApplyTunings");
                Run(device, "answer yes", "wait 500");

                Assert.Contains("ALERT A new value is not valid or is out of range. No tunings were sent.", alert);
                // The refused value never reaches the controller: channel 1's offset stays at the
                // default 0.
                Assert.Equal(0, (int)controller.GetValue(1, "crOff"));
            }
        }

        [Fact]
        public void AControllerThatDoesNotAnswerIsShownOffLine()
        {
            using (var first = new StandInController("127.0.0.31", Channels))
            using (var second = new StandInController("127.0.0.32", Channels))
            {
                first.Start();
                second.Start();
                var device = Scanned(31, 32);
                // The second controller stops only after the scan, so it was first found on-line.
                // The refresh and the selection then have to notice that it no longer answers.
                second.Stop();
                var screen = Run(device, "click DeviceRefresh", "wait 1500", "select ControllersList 1", "wait 1500", "show");

                Assert.Contains("[ ] 0 Stand-in 127.0.0.31 | On-line", screen);
                // The first row keeps On-line, while row 1 now reads Off-line with a marked box
                // and offers no tunings.
                Assert.Contains("[x] 1 Stand-in 127.0.0.32 | Off-line", screen);
                Assert.Contains("Tunings are not available.", screen);
                Assert.Empty(device.Crashes);
            }
        }

        [Fact]
        public void AnImportFileThatIsNotThereIsRefused()
        {
            var device = AppHome.Start();
            // The scan popup is dismissed and no controller is started. The import popup then gets
            // a file name for which no export was made.
            Run(device, "click ScanNetsCancel", "click Controller", "wait 700", "click ImportControllers", "type ImportControllersFileNameTextBox nothere");
            var screen = Run(device, "click ImportControllersContinue", "wait 300", "show");

            // The popup stays open, with a message in its colour and the Import button still
            // shown.
            Assert.Contains("ImportControllersPopup", screen);
            Assert.Matches("ImportControllersMessage Label \"[^\"]+\" color=#FFFF8A80", screen);
            Assert.Contains("ImportControllersContinue Button \"Import\" color=#FFFFFFFF\n", screen);
        }
    }
}
