/*
 * Drives the Devices tab through AndroidHost.Device text commands and asserts on the text that
 * "show" returns. Each test starts the app in a fresh home through AppHome, either with the
 * network scan cancelled (Started) or after loopback controllers were scanned (WithControllers).
 * Both paths then go through Devices, which waits for the tab to load before any other command is
 * sent. Create is the shared step for adding a device and reports either outcome of its popup.
 * Tests that need a controller run a StandInController inside a using block, so it is disposed
 * when the test ends.
 */
using System.IO;
using System.Linq;
using Controller;
using Xunit;
using static TowerOperator.Tests.AppHome;

namespace TowerOperator.Tests
{
    /// <summary>
    /// The Devices jobs through MainActivity on the host: logical devices, their mapping to the
    /// channels of stand-in controllers on 127.0.0.41 and up, export and import.
    /// </summary>
    public class DeviceJobTests
    {
        /// <summary>
        /// Controllers on 127.0.0.first..last scanned, then the Devices tab opened.
        /// </summary>
        internal static AndroidHost.Device WithControllers(int first, int last)
        {
            // Scanned saves 127.0.0.first to 127.0.0.last as the network and scans its
            // controllers; for example, WithControllers(41, 41) scans the one address the
            // StandInController in AControlIsMappedTestedAndUnmapped listens on.
            return Devices(Scanned(first, last));
        }

        /// <summary>A first start with no network, on the Devices tab.</summary>
        static AndroidHost.Device Started()
        {
            // Passes the same wifi argument as OnLoopback, but cancelling the scan popup means no
            // network range is saved.
            var device = AppHome.Start("--wifi", "Layout");
            device.Run("click ScanNetsCancel");
            return Devices(device);
        }

        /// <summary>Opens the Devices tab and lets it load.</summary>
        static AndroidHost.Device Devices(AndroidHost.Device device)
        {
            device.Run("click DeviceTab");
            // Until polls every 100 ms for up to 5 s, so later clicks do not reach a tab that is
            // still loading.
            Until(device, screen => screen.Contains("NewLogicalDevice Button"));
            return device;
        }

        /// <summary>
        /// The type is sent as the picker value, and the default is 0; in
        /// CreateRenameDeleteAndClearDevices, 1 gives a right-hand turnout. The screen is returned
        /// whichever way the popup ended. If neither outcome shows within 5 s, the last screen is
        /// returned anyway.
        /// </summary>
        internal static string Create(AndroidHost.Device device, string name, int type = 0)
        {
            Run(device, "click NewLogicalDevice", "pick NewLogicalDeviceTypePicker " + type, "type NewLogicalDeviceNameTextBox " + name, "click LogicalDeviceCreateContinue");
            // The popup closes on success and shows the message in red otherwise.
            return Until(device, screen => !screen.Contains("NewLogicalDevicePopup") || screen.Contains("color=#FFFF8A80"));
        }

        [Fact]
        public void CreateRenameDeleteAndClearDevices()
        {
            var device = Started();
            var screen = Create(device, "West", 1);

            // The row of the new device is marked [x], and its label and image follow the type
            // picked with 1.
            Assert.Contains("[x] 0 West", screen);
            Assert.Contains("LogicalDeviceTypeLabel Label \"Right-hand turnout\"", screen);
            Assert.Contains("LogicalDeviceTypeImage Image image=RHSwitch.png", screen);
            Assert.DoesNotContain("No devices yet", screen);

            Create(device, "East");
            // East was created with the default type 0. The check on "] 1 North" leaves out the
            // selection mark, so it passes whether or not the renamed row is selected.
            screen = Run(device, "select LogicalDevicesList West", "click RenameLogicalDevice", "type DeviceNewName North", "click RenameDeviceContinue", "wait 300", "show");
            Assert.Contains("] 1 North", screen);
            Assert.DoesNotContain("West", screen);

            // With North deleted, East is the only row left, and it shows as selected.
            screen = Run(device, "select LogicalDevicesList North", "click DeleteLogicalDevice", "click DeleteLogicalDeviceContinue", "wait 700", "show");
            Assert.Contains("[x] 0 East", screen);
            Assert.DoesNotContain("North", screen);

            screen = Run(device, "click ClearLogicalDevices", "click ClearLogicalDeviceContinue", "wait 500", "show");
            Assert.DoesNotContain("East", screen);
            // Once the list is empty, the Clear button is shown as disabled.
            Assert.Contains("ClearLogicalDevices Button \"Clear\" color=#FFFFFFFF disabled", screen);
            // Any entry in device.Crashes fails the test, even when every screen assertion passed.
            Assert.Empty(device.Crashes);
        }

        [Fact]
        public void AControlIsMappedTestedAndUnmapped()
        {
            using (var controller = new StandInController("127.0.0.41"))
            {
                // The controller must be listening before the scan inside WithControllers, or the
                // scan finds nothing on 127.0.0.41.
                controller.Start();
                var device = WithControllers(41, 41);
                Create(device, "West");

                // The picker text is built from the controller, its address and "Chan." with the
                // channel number.
                var screen = Run(device, "pick AvailableControllersPicker Stand-in 127.0.0.41 Chan. 2", "show");
                Assert.Contains("AvailableControllersPicker Picker \"Stand-in 127.0.0.41 Chan. 2\"", screen);
                // The list's items are read on the main looper. The single mapped control spells
                // the name in full, as "Channel 2".
                Assert.Equal("Stand-in 127.0.0.41 Channel 2", Android.OS.Looper.MainLooper.Invoke(() =>
                    ((Xamarin.Forms.ListView)device.Find("ControlsList")).ItemsSource.Cast<Contract.Model.LogicalDeviceControlVM>().Single().CapabilityFullName));

                Run(device, "click TestCapability", "wait 500");
                // The 500 ms wait gives the test command time to reach the controller over
                // loopback. After it, the value "thrown" that the controller holds for channel 2
                // must read 2.
                Assert.Equal(2, (int)controller.GetValue(2, "thrown"));

                screen = Run(device, "click UnmapCapability", "show");
                // After unmapping, the picker shows empty text.
                Assert.Contains("AvailableControllersPicker Picker \"\"", screen);
                Assert.Empty(device.Crashes);
            }
        }

        [Fact]
        public void DevicesAreExportedAndImportedBack()
        {
            var device = Started();
            Create(device, "West");

            Run(device, "click ExportDevices", "type ExportDevicesFileNameTextBox yard", "click ExportDevicesContinue", "wait 500");
            // The name is typed without an extension; the export adds ".told" and writes the file
            // into the Download folder under HOME.
            Assert.True(File.Exists(Path.Combine(System.Environment.GetEnvironmentVariable("HOME"), "Download", "yard.told")));

            Run(device, "click ClearLogicalDevices", "click ClearLogicalDeviceContinue", "wait 500");
            // After the clear, the import list offers the exported file as "yard", unselected.
            Assert.Contains("[ ] 0 yard", Run(device, "click ImportDevices", "show"));
            var screen = Run(device, "select DeviceImportFiles yard", "click ImportDevicesContinue", "wait 500", "show");
            Assert.DoesNotContain("ImportDevicesPopup", screen);
            // The popup has closed and West is back in the device list.
            Assert.Contains("[x] 0 West", screen);
            Assert.Empty(device.Crashes);
        }

        [Fact]
        public void AnEmptyNameIsRefused()
        {
            var device = Started();

            // With an empty name the popup stays open, so Create returns as soon as the red
            // message shows.
            Assert.Contains("CreateDeviceMessage Label \"Please enter a name for the device.\"", Create(device, ""));
        }

        [Fact]
        public void ACapabilityMappedToAnotherDeviceIsOfferedOnlyWithShowAll()
        {
            using (var controller = new StandInController("127.0.0.42"))
            {
                controller.Start();
                var device = WithControllers(42, 42);
                Create(device, "West");
                // Channel 2 of the controller is mapped to West before East exists.
                Run(device, "pick AvailableControllersPicker Stand-in 127.0.0.42 Chan. 2", "wait 300");
                Create(device, "East");

                var screen = Run(device, "select LogicalDevicesList East", "wait 300", "show");
                Assert.Contains("Stand-in 127.0.0.42 Chan. 1", screen);
                // East is offered channel 1 but not channel 2, because channel 2 is already taken
                // by West.
                Assert.DoesNotContain("Stand-in 127.0.0.42 Chan. 2", screen);

                screen = Run(device, "click ShowAll", "wait 300", "show");
                Assert.Contains("ShowAll Button \"Show all\"", screen);
                // The button text stays "Show all", and channel 2 is offered again.
                Assert.Contains("Stand-in 127.0.0.42 Chan. 2", screen);
            }
        }

        [Fact]
        public void ImportRefusesAnEmptyNameAndAFileThatIsNotThere()
        {
            var device = Started();
            device.Run("click ImportDevices");

            // Continue with no name typed shows the empty-name message and does not try to read a
            // file.
            Assert.Contains("ImportDeviceMessage Label \"File name cannot be empty.\"", Run(device, "click ImportDevicesContinue", "wait 300", "show"));
            var screen = Run(device, "type ImportDevicesFileNameTextBox nothere", "click ImportDevicesContinue", "wait 300", "show");

            Assert.Contains("ImportDevicesPopup", screen);
            // The popup stays open, and the pattern accepts any non-empty message text in red.
            Assert.Matches("ImportDeviceMessage Label \".+\" color=#FFFF8A80", screen);
            Assert.Empty(device.Crashes);
        }
    }
}
