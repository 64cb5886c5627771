/*
 * Checks the app shell on the host: first start, the tab buttons, the Back key, link clicks and
 * long-press tips. Each test starts the app through AppHome.Start and, except the first, leaves
 * the scan popup before acting. Results are read from what Device.Run returns, such as ALERT, OPEN
 * and FINISHED lines or the "show" dump.
 */
using System.Linq;
using Xunit;

namespace TowerOperator.Tests
{
    /// <summary>
    /// Start, tabs, the Back key, help and the buy link, through MainActivity on the host.
    /// </summary>
    public class ShellJobTests
    {
        [Fact]
        public void FirstStartWritesTheDeviceTypesAndOpensSettings()
        {
            var device = AppHome.Start();
            var screen = device.Run("show");

            Assert.Contains("SettingsView", screen);
            Assert.Contains("ScanNetsPopup", screen);
            Assert.DoesNotContain("MapView", screen);
            // A new SQLiteService reads back the device types that the first start wrote; there
            // must be 15 of them.
            Assert.Equal(15, new SqLiteServices.Droid.SQLiteService().GetLogicalDeviceTypes().Count());
            Assert.Empty(device.Crashes);
        }

        [Fact]
        public void EachTabButtonShowsItsView()
        {
            var device = AppHome.Start();
            device.Run("click ScanNetsCancel");

            foreach (var (tab, view) in new[] { ("DeviceTab", "DeviceView"), ("Controller", "ControllerView"), ("Help", "HelpView"), ("Map", "MapView"), ("Setting", "SettingsView") })
            {
                device.Run("click " + tab);
                // A newline is put in front of both strings, so the view name must begin a line
                // and be followed by a space, which a longer name with the same start would not
                // match.
                Assert.Contains("\n" + view + " ", "\n" + device.Run("show"));
            }
            Assert.Empty(device.Crashes);
        }

        [Fact]
        public void BackAsksFirstAndContinueFinishes()
        {
            var device = AppHome.Start();
            device.Run("click ScanNetsCancel");

            // Back only raises a confirm. "no" keeps the activity running, and a second Back
            // answered "yes" finishes it.
            Assert.Contains("ALERT Close app", device.Run("back"));
            device.Run("answer no");
            Assert.False(device.Activity.IsFinishing);

            device.Run("back");
            Assert.Contains("FINISHED", device.Run("answer yes"));
            Assert.True(device.Activity.IsFinishing);
        }

        [Fact]
        public void LinksOpenTheirAddresses()
        {
            var device = AppHome.Start();
            device.Run("click ScanNetsCancel");
            device.Run("click Help");

            // A link click is reported as an OPEN line naming its target.
            Assert.Contains("OPEN https://example.com/help", device.Run("click \"Online help\""));
            Assert.Contains("OPEN https://example.com/quickstart", device.Run("click \"Quick start guide\""));
            device.Run("click Controller");
            device.Run("wait 700");
            Assert.Contains("OPEN https://example.com/buy-controllers", device.Run("click Buy"));
        }

        [Fact]
        public void LongPressShowsTheTipOrThatThereIsNone()
        {
            var device = AppHome.Start();
            device.Run("click ScanNetsCancel");

            Assert.Contains("ALERT Help | Shows general help", device.Run("longpress Help"));
            device.Run("answer yes");

            // The edit bar's Lock button has no tip.
            device.Run("click Map");
            // A new map is created and edit mode is switched on so that the edit bar's LockButton
            // exists to be long-pressed.
            device.Run("click NewMapButton");
            device.Run("type CreateMapNameTextBox Yard");
            device.Run("click CreateMapContinue");
            device.Run("wait 1200");
            device.Run("click EditModeButton");
            Assert.Contains("ALERT lock | No help is available for 'lock'.", device.Run("longpress LockButton"));
        }

        [Fact]
        public void LeavingUnsavedSettingsAsksAndCancelStays()
        {
            var device = AppHome.Start("--wifi", "Layout");
            device.Run("click ScanNetsContinue");
            device.Run("wait 300");
            device.Run("click ScanNetsCancel");
            // Typing into SA1Entry leaves unsaved settings, so leaving for Help asks first. "no"
            // keeps SettingsView, and "yes" moves on to HelpView.
            device.Run("type SA1Entry 127");

            Assert.Contains("ALERT", device.Run("click Help"));
            device.Run("answer no");
            Assert.Contains("SettingsView", device.Run("show"));

            device.Run("click Help");
            device.Run("answer yes");
            Assert.Contains("HelpView", device.Run("show"));
        }
    }
}
