/*
 * Drives the Map job end to end against a StandInController that each test starts on its own
 * loopback address. MapOf scans that controller, creates logical devices, binds their controls to
 * channels and places them on a new map. Connected then saves the map, leaves edit mode and
 * connects. Each test then taps the map or its buttons and checks two things: the values the
 * controller reads back through GetValue, and the text dump returned by "show". Changes made on
 * the controller with SetValue are expected to reach the screen while Until polls. The
 * route-search test calls the view model directly and starts no device.
 */
using System.Linq;
using Controller;
using Xunit;
using Looper = Android.OS.Looper;
using NativeMap = ControlLib.Droid.Controls.TrackMapControl;
using Platform = Xamarin.Forms.Platform.Android.Platform;
using static TowerOperator.Tests.AppHome;
using static TowerOperator.Tests.DeviceJobTests;

namespace TowerOperator.Tests
{
    /// <summary>
    /// Running a connected map through MainActivity on the host, against a stand-in controller on
    /// 127.0.0.51 and up with every capability type on its channels (1 turnout, 3-5 lamps,
    /// 6 dimmer, 7 power district, 9 turntable).
    /// </summary>
    public class RunMapJobTests
    {
        /// <summary>
        /// Scans the controller on 127.0.0.address, creates each device (category, type index in
        /// it, name), maps its controls to the channels given, in order (none leaves it unmapped),
        /// and places it on a new map "Yard" at (x, y); the map is shown, not connected.
        /// </summary>
        static AndroidHost.Device MapOf(int address, params (string Category, int Type, string Name, int[] Channels, int X, int Y)[] devices)
        {
            // The scan range starts and ends at the same last address part, so only the one
            // controller the test started is looked for.
            var device = WithControllers(address, address);
            foreach (var d in devices)
            {
                // The category is picked before Create, and the new device is selected afterwards,
                // so that ControlsList below lists this device's controls.
                Run(device, "pick LogicalDeviceCategoryPicker " + d.Category, "wait 300");
                Create(device, d.Name, d.Type);
                Run(device, "select LogicalDevicesList " + d.Name, "wait 300");
                // ControlsList rows are numbered from 1, so control i+1 gets Channels[i]; for S1
                // with { 3, 4 } control 1 goes to Chan. 3 and control 2 to Chan. 4. An empty array
                // skips the loop and leaves the device unmapped.
                for (var i = 0; i < d.Channels.Length; i++)
                    Run(device, "select ControlsList " + (i + 1), "pick AvailableControllersPicker Stand-in 127.0.0." + address + " Chan. " + d.Channels[i], "wait 300");
            }
            // Placing needs a map and edit mode, so the map "Yard" is created and edit mode is
            // switched on before any device is touched onto it.
            Run(device, "click Map", "wait 500");
            MapJobTests.NewMap(device, "Yard");
            Run(device, "click EditModeButton", "wait 300");
            // Each device is selected in the LogicalDevices list and then placed by one touch at
            // (X, Y); that point is the position "show" reports later, for example "T1" (200,200).
            foreach (var d in devices)
                Run(device, "select LogicalDevices " + d.Name, "touch " + d.X + " " + d.Y);
            return device;
        }

        /// <summary>
        /// The map is saved and edit mode is left before Connect is clicked, so the map that gets
        /// connected is the one MapOf just placed.
        /// </summary>
        static AndroidHost.Device Connected(AndroidHost.Device device)
        {
            Run(device, "click SaveMapButton", "click Exit", "wait 500", "click Connect");
            return device;
        }

        [Fact]
        public void TapsReachTheControllerAndTheMapFollowsItsState()
        {
            using (var controller = new StandInController("127.0.0.51"))
            {
                controller.Start();
                var device = Connected(MapOf(51, ("Switches", 0, "T1", new[] { 1 }, 200, 200), ("Signals", 0, "S1", new[] { 3, 4 }, 400, 150),
                    ("Lights", 0, "L1", new[] { 5 }, 500, 150), ("Lights", 1, "D1", new[] { 6 }, 600, 150),
                    ("Turntables", 0, "TT", new[] { 9 }, 300, 400), ("Power", 0, "P1", new[] { 7 }, 700, 300)));

                // The district's marker sits 17 right and below its frame's corner (600,250).
                Run(device, "touch 200 200", "touch 400 150", "touch 500 150", "touch 600 150", "touch 300 400", "touch 617 267", "wait 500");
                // One tap on each device must already have reached the controller: channel 1
                // thrown is 2, channels 3 and 4 on are 1 and 2, channel 5 on is 2, channel 9 angle
                // is 30 and channel 7 up is 1. Every GetValue result is cast to int so the tuples
                // compare equal.
                Assert.Equal((2, 1, 2, 2, 30, 1), ((int)controller.GetValue(1, "thrown"), (int)controller.GetValue(3, "on"), (int)controller.GetValue(4, "on"),
                    (int)controller.GetValue(5, "on"), (int)controller.GetValue(9, "angleDegrees"), (int)controller.GetValue(7, "up")));
                // The dimmer's type has no transitions, so its tap sends nothing.
                Assert.Equal(0, (int)controller.GetValue(6, "dutyCycle"));
                // Each placed feature appears in the dump as its name, its placed position and its
                // state. D1 is not checked here because its tap sent nothing.
                var screen = device.Run("show");
                foreach (var shown in new[] { "\"T1\" (200,200) state Thrown", "\"S1\" (400,150) state Proceed", "\"L1\" (500,150) state On", "\"TT\" (300,400) state Track2", "\"P1\" (700,300) state Down" })
                    Assert.Contains(shown, screen);

                // From here the controller changes its own values and nothing is tapped, so the
                // screen can only update by reading the controller back. L1 goes from On to Off,
                // and T1 goes from Thrown back to Straight.
                controller.SetValue(1, "thrown", 1);
                controller.SetValue(6, "dutyCycle", 100);
                controller.SetValue(9, "angleDegrees", 90);
                controller.SetValue(5, "on", 1);
                // Until runs "show" repeatedly until every expected state is present, and then
                // returns that screen for the checks below.
                screen = Until(device, s => s.Contains("\"T1\" (200,200) state Straight") && s.Contains("\"D1\" (600,150) state On") && s.Contains("\"TT\" (300,400) state Track4")
                                            && s.Contains("\"L1\" (500,150) state Off"), 100);
                // The Disconnect button's colour is checked while the link is still answering; the
                // next test compares it with the colour it takes when the link fails.
                foreach (var shown in new[] { "\"T1\" (200,200) state Straight", "\"D1\" (600,150) state On", "\"TT\" (300,400) state Track4", "\"L1\" (500,150) state Off",
                                              "Disconnect Button \"Disconnect\" color=#FF90EE90" })
                    Assert.Contains(shown, screen);
                // The heartbeat's redraw gives the lamp drawn on the map the state read back.
                Assert.Equal(false, Looper.MainLooper.Invoke(() =>
                {
                    // The native TrackMap renderer is Android UI, so it is read inside the main
                    // looper. Single fails unless exactly one active feature is mapped to L1.
                    var lamp = ((NativeMap)Platform.GetRenderer(device.Find("TrackMap")).View).ActiveFeatures.Single(f => f.MappedLogicalDevice.LogicalDeviceName == "L1").Control;
                    // The control's type is not known here, so its On property is read through
                    // reflection.
                    return lamp.GetType().GetProperty("On").GetValue(lamp);
                }));
                Run(device, "click Disconnect");
                // Device.Crashes gathers any crashes the app reported, so an empty list means the
                // whole run above went through without one.
                Assert.Empty(device.Crashes);
            }
        }

        [Fact]
        public void AControllerThatStopsAnsweringTurnsTheLinkRed()
        {
            using (var controller = new StandInController("127.0.0.52"))
            {
                controller.Start();
                var device = Connected(MapOf(52, ("Switches", 0, "T1", new[] { 1 }, 200, 200)));
                // The test waits for the connected colour first, so the change checked below can
                // only come from Stop and not from a link that was not yet up.
                Assert.Contains("color=#FF90EE90", Until(device, s => s.Contains("Disconnect Button \"Disconnect\" color=#FF90EE90")));

                controller.Stop();
                // After Stop the controller no longer answers, so the test waits until the fail
                // message appears. It then checks the Disconnect button's new colour and the
                // label.
                var screen = Until(device, s => s.Contains("MapConnectFailMessage"));
                Assert.Contains("Disconnect Button \"Disconnect\" color=#FFFF0000", screen);
                Assert.Contains("MapConnectFailMessage Label", screen);
                Run(device, "click Disconnect");
            }
        }

        [Fact]
        public void PowerSwitchesOnAndOffAndDisconnectSwitchesItOff()
        {
            using (var controller = new StandInController("127.0.0.53"))
            {
                controller.Start();
                var device = Connected(MapOf(53, ("Power", 0, "P1", new[] { 7 }, 300, 300)));

                // Switching power on turns the button into PowerOffButton labelled "Off", and the
                // controller's up value on channel 7 becomes 1. Switching off turns both back.
                Assert.Contains("PowerOffButton Button \"Off\"", Run(device, "wait 300", "click PowerOnButton", "wait 300", "show"));
                Assert.Equal(1, (int)controller.GetValue(7, "up"));
                Assert.Contains("PowerOnButton Button \"On\"", Run(device, "click PowerOffButton", "wait 300", "show"));
                Assert.Equal(0, (int)controller.GetValue(7, "up"));

                // Power is switched on again just before Disconnect. Up then reads 0, so the
                // disconnect itself switched the district off, which is the behaviour the test's
                // name states.
                Run(device, "click PowerOnButton", "wait 300", "click Disconnect", "wait 300");
                Assert.Equal(0, (int)controller.GetValue(7, "up"));
                Assert.Empty(device.Crashes);
            }
        }

        [Fact]
        public void ARouteTapSetsTheTurnoutBetweenItsTracks()
        {
            using (var controller = new StandInController("127.0.0.54"))
            {
                controller.Start();
                // The turnout at (200,200) enters at (250,177) and leaves thrown at (150,223); a
                // short drag snaps each new track's end onto it.
                var device = MapOf(54, ("Switches", 0, "T1", new[] { 1 }, 200, 200));
                // Each track is drawn with a start touch and a short drag. One track runs from
                // near the entry (252,177) to (300,177), and the other from (50,225) to about
                // (98,223), close to the thrown exit.
                Run(device, "select MapFeatures Track", "touch 252 177", "touch 300 177 298 177",
                    "select MapFeatures Track", "touch 50 225", "touch 100 225 98 223");
                Connected(device);

                // Tapping one track and then the other asks for a route between them. The route
                // runs through T1 thrown, so channel 1 reads 2 and the map shows Thrown.
                Run(device, "touch 100 223", "touch 300 177", "wait 500");
                Assert.Equal(2, (int)controller.GetValue(1, "thrown"));
                Assert.Contains("\"T1\" (200,200) state Thrown", device.Run("show"));
                Run(device, "click Disconnect");
            }
        }

        [Fact]
        public void ARouteTapDoesNotTurnTheTurntableBetweenTracksItsBridgeCannotJoin()
        {
            using (var controller = new StandInController("127.0.0.57"))
            {
                controller.Start();
                // The turntable at (300,400) has its ninth track end at (270,348) and its fifth at
                // (270,452); no bridge position joins the two, as they are not opposite.
                var device = MapOf(57, ("Turntables", 0, "TT", new[] { 9 }, 300, 400));
                // The two tracks end at x 200, about 70 left of the turntable's track ends at x
                // 270; the drags go no nearer than that.
                Run(device, "select MapFeatures Track", "touch 168 348", "touch 200 348 202 348",
                    "select MapFeatures Track", "touch 168 452", "touch 200 452 202 452");
                Connected(device);

                // Taps on both tracks find no route, so the controller's angle stays at 0 and the
                // map still shows the first track position.
                Run(device, "touch 190 348", "touch 190 452", "wait 500");
                Assert.Equal(0, (int)controller.GetValue(9, "angleDegrees"));
                Assert.Contains("\"TT\" (300,400) state Track1", device.Run("show"));
                Run(device, "click Disconnect");
            }
        }

        [Fact]
        public void ATwoDriveDistrictStepsThroughItsModes()
        {
            using (var controller = new StandInController("127.0.0.56"))
            {
                controller.Start();
                // The district's frame starts at (400,250): its arrow is drawn 8 to 38 right of
                // it, CHB at 134 and EXT at 181, all 17 below.
                var device = Connected(MapOf(56, ("Power", 1, "P2", new[] { 8 }, 500, 300)));

                // The frame's corner is at x 400, so EXT sits at 400+181 = 581 and 585 hits it.
                // From the start state this tap gives DownExt.
                Assert.Contains("\"P2\" (500,300) state DownExt", Run(device, "touch 585 267", "wait 300", "show"));
                // 433 is 33 right of the frame, inside the arrow's span of 8 to 38. Each arrow tap
                // steps Down to Up to Off while EXT is kept.
                Assert.Contains("\"P2\" (500,300) state UpExt", Run(device, "touch 433 267", "wait 300", "show"));
                Assert.Contains("\"P2\" (500,300) state OffExt", Run(device, "touch 433 267", "wait 300", "show"));
                // CHB from an Off state lands on Down, as from Off without EXT.
                Assert.Contains("\"P2\" (500,300) state DownCh2", Run(device, "touch 538 267", "wait 300", "show"));
                // After these four taps the controller's mode value on channel 8 reads 7.
                Assert.Equal(7, (int)controller.GetValue(8, "mode"));
                Run(device, "click Disconnect");
            }
        }

        [Fact]
        public void ARouteSearchEndsOnALoopOfTracks()
        {
            // The view model is built with no mapped capabilities and three connects that form the
            // loop 1→2→3→1. This test has no assert: it passes when GroupTapped returns without
            // throwing.
            var map = new Contract.Model.RegionMapVM
            {
                MappedCapabilities = new Contract.Model.MappedLogicalDeviceVM[0],
                Connects = new[] { (1, 2), (2, 3), (3, 1) }.Select(c => new Contract.Model.FeatureConnectM { SourceFeatureId = c.Item1, DestFeatureId = c.Item2 }).ToArray()
            };

            // Feature 9 is not on the loop, so no route reaches it.
            map.GroupTapped(new[] { 1, 9 }, false);
        }

        [Fact]
        public void AMapWithAnUnmappedDeviceConnectsOnlyWhenTheSettingAllowsIt()
        {
            using (var controller = new StandInController("127.0.0.55"))
            {
                controller.Start();
                // The empty channel array leaves L1 without any channel, so the map holds a device
                // that is not implemented.
                var device = Connected(MapOf(55, ("Lights", 0, "L1", new int[0], 300, 300)));

                // With the default setting, Connect only raises the alert. Answering yes leaves
                // the Connect button showing, so the map did not connect.
                Assert.Contains("ALERT Map not implemented", device.Run("show"));
                Assert.Contains("Connect Button \"Connect\"", Run(device, "answer yes", "show"));

                // Setting AllowUnimpMapConnectPicker to Yes, saving it and going back to the map
                // lets the same Connect succeed. The label showing "Yard" confirms the connection.
                Run(device, "click Setting", "wait 300", "click SettingsGeneral", "pick AllowUnimpMapConnectPicker Yes", "click SaveSettings", "answer yes",
                    "click Map", "wait 500", "click Connect");
                Assert.Contains("MapConnectedName Label \"Yard\"", device.Run("show"));
                Run(device, "click Disconnect");
            }
        }
    }
}
