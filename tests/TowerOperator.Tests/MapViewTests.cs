/*
 * Tests TrackMapControl directly, without an app host, on the main looper that Ui starts once for
 * the class. xUnit creates a new instance for each test. The constructor therefore discards
 * crashes earlier tests left behind and builds a fresh control in edit mode for map 7. Every read
 * or write of the control goes through Ui.Invoke. Touch adds Ui.WaitIdle after each event, so
 * redraws and queued work finish before assertions. Tap and Drag build gestures from MotionEvents
 * sharing one down time. The key theory checks Keyboard.GetKey alone.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using Contract.Enum;
using Contract.Miscellaneous;
using Contract.Model;
using ControlLib.Droid.Controls;
using ControlLib.Droid.Utilities;
using Xunit;

namespace TowerOperator.Tests
{
    /// <summary>
    /// The Android map view in edit mode, driven by touches on the UI loop, where its redraws run.
    /// </summary>
    public class MapViewTests
    {
        /// <summary>
        /// Static, so every test in the class shares one running UI loop.
        /// </summary>
        private static readonly Looper Ui = Looper.MainLooper.Start();
        private readonly TrackMapControl _map;

        public MapViewTests()
        {
            // Without this, crashes from an earlier test would fail this test's final
            // Assert.Empty.
            Ui.TakeCrashes();
            // The map id 7 set here appears later as the RegionMapId of a connection.
            _map = Ui.Invoke(() => new TrackMapControl(Android.App.Application.Context) { EditMode = true, RegionMapId = 7 });
        }

        [Fact]
        public void TrackAddedByTapIsSelectedByTapMovedByDragAndPutBackByUndo()
        {
            Ui.Invoke(() => _map.SelectedToolboxItem = new ToolboxItem { ToolboxItemType = ToolboxItemType.StaticFeature, StaticFeatureType = StaticFeatureType.Track });
            Tap(100, 100);
            // The tool is cleared so the next tap selects the track instead of adding another one.
            Ui.Invoke(() => _map.SelectedToolboxItem = null);
            Assert.Equal("100,100-200,100", Ends());
            Assert.False(Ui.Invoke(() => _map.StaticFeatures.Single().IsSelected));

            SelectionType selectionType = SelectionType.None;
            _map.SelectionChanged += (s, e) => selectionType = e.SelectionDetail.SelectionType;
            // A tap 4 pixels below the line still selects the track.
            Tap(150, 104);
            Assert.True(Ui.Invoke(() => _map.StaticFeatures.Single().IsSelected));
            Assert.Equal(SelectionType.StaticFeature, selectionType);

            // A drag 100 down moves both ends, from y 100 to y 200.
            Drag(150, 100, 150, 200);
            Assert.Equal("100,200-200,200", Ends());

            Ui.Invoke(() => _map.ProcessCommand("Undo", new object[0]));
            // Undo is sent as a command, and WaitIdle lets whatever it queued finish before Ends
            // reads the model.
            Ui.WaitIdle();
            Assert.Equal("100,100-200,100", Ends());
            Assert.Empty(Ui.TakeCrashes());
        }

        [Fact]
        public void TrackDraggedNearATurnoutsEntrySnapsToItAndConnects()
        {
            Ui.Invoke(() => _map.SelectedToolboxItem = new ToolboxItem
            {
                ToolboxItemType = ToolboxItemType.LogicalDevice,
                LogicalDevice = new LogicalDeviceVM
                {
                    LogicalDeviceId = 1,
                    LogicalDeviceName = "T1",
                    RepresentationType = "SwitchCapability.{0}.Controls.LHSwitchControl, SwitchCapability.{1}, Version=1.0.0.0, Culture=neutral",
                    Attributes = new LogicalDeviceAttributeVM[0],
                }
            });
            // The left-hand turnout is 100 wide and about 46 high, centred here; its entry is the
            // top right corner, (350, 277).
            Tap(300, 300);
            Ui.Invoke(() => _map.SelectedToolboxItem = new ToolboxItem { ToolboxItemType = ToolboxItemType.StaticFeature, StaticFeatureType = StaticFeatureType.Track });
            // The track is dropped 5 below the turnout entry at (350,277). Placing it alone makes
            // no connection.
            Tap(350, 282);
            Ui.Invoke(() => _map.SelectedToolboxItem = null);
            Assert.Empty(_map.FeatureConnections);

            // Drag moves through (401,282) to (402,282). The result sits exactly on the entry, so
            // the drag snapped it there.
            Drag(400, 282, 402, 282);
            Assert.Equal("350,277-450,277", Ends());
            var connection = Assert.Single(_map.FeatureConnections);
            // The connection runs from feature 1, attachment 1, to feature 2, the track,
            // attachment 1, on map 7.
            Assert.Equal((7, 1, 1, 2, 1), (connection.RegionMapId, connection.SourceFeatureId, connection.SourceLogicalDeviceTypeAttachmentId,
                connection.DestFeatureId, connection.DestLogicalDeviceTypeAttachmentId));
            Assert.Empty(Ui.TakeCrashes());
        }

        [Fact]
        public void ATypedKeyReachesEverySelectedLabelAndUndoTakesItBack()
        {
            foreach (var x in new[] { 100, 300 })
            {
                Ui.Invoke(() => _map.SelectedToolboxItem = new ToolboxItem { ToolboxItemType = ToolboxItemType.StaticFeature, StaticFeatureType = StaticFeatureType.Label });
                Tap(x, 100);
            }
            Ui.Invoke(() => _map.SelectedToolboxItem = null);
            // With the tool cleared, SelAll selects both labels.
            Ui.Invoke(() => _map.ProcessCommand("SelAll", new object[0]));
            Ui.WaitIdle();

            Ui.Invoke(() => _map.ProcessCommand("KeyPress", new object[] { KeyboardKey.A }));
            // The key A becomes lower-case "a" in each selected label.
            Assert.Equal(new[] { "a", "a" }, Texts());
            Ui.Invoke(() => _map.ProcessCommand("Undo", new object[0]));
            Ui.WaitIdle();
            // New labels start with null text, and undo restores that for both.
            Assert.Equal(new string[] { null, null }, Texts());

            // Matching needs a selected track or label; with none it changes nothing.
            Ui.Invoke(() => _map.ProcessCommand("MatchRight", new object[0]));
            // Both commands run with nothing selected, and the test only checks that no crash
            // follows.
            Ui.Invoke(() => _map.ProcessCommand("MatchLeft", new object[0]));
            Assert.Empty(Ui.TakeCrashes());
        }

        [Fact]
        public void AMapOpenedAfterPanningTakesTapsWhereTheyFall()
        {
            Ui.Invoke(() => _map.OnScroll(-50, -20));
            // The map is panned and then switched to map 8 before any feature is placed.
            Ui.Invoke(() => _map.RegionMapId = 8);

            Ui.Invoke(() => _map.SelectedToolboxItem = new ToolboxItem { ToolboxItemType = ToolboxItemType.StaticFeature, StaticFeatureType = StaticFeatureType.Track });
            Tap(100, 100);
            // A tap at (100,100) still puts the track at (100,100), so the earlier pan does not
            // offset where taps land on the newly opened map.
            Assert.Equal("100,100-200,100", Ends());
        }

        [Theory]
        [InlineData(Keycode.CtrlRight, KeyboardKey.Control)]
        [InlineData(Keycode.ShiftLeft, KeyboardKey.Shift)]
        [InlineData(Keycode.DpadLeft, KeyboardKey.Left)]
        [InlineData(Keycode.Del, KeyboardKey.BackSpace)]
        [InlineData(Keycode.ForwardDel, KeyboardKey.Delete)]
        [InlineData(Keycode.Z, KeyboardKey.Z)]
        [InlineData(Keycode.Num7, KeyboardKey.Number7)]
        [InlineData(Keycode.Escape, KeyboardKey.Escape)]
        [InlineData(Keycode.Space, KeyboardKey.Unrecognized)]
        public void AndroidKeysMapToTheAppsKeys(Keycode keycode, KeyboardKey key)
        {
            // Del maps to BackSpace and ForwardDel to Delete. Space has no entry in the app's keys
            // and comes back as Unrecognized.
            Assert.Equal(key, Keyboard.GetKey(keycode));
        }

        private string[] Texts()
        {
            // Returns the Text of each feature in list order, read on the UI loop.
            return Ui.Invoke(() => _map.StaticFeatures.Select(f => f.StaticFeatureM.Text).ToArray());
        }

        private string Ends()
        {
            // Only the last feature in StaticFeatures is read. For a fresh track tapped at
            // (100,100), this gives "100,100-200,100".
            var m = Ui.Invoke(() => _map.StaticFeatures.Last().StaticFeatureM);
            return $"{m.StartX},{m.StartY}-{m.EndX},{m.EndY}";
        }

        private void Touch(long downTime, long eventTime, MotionEventActions action, float x, float y)
        {
            // Each event is delivered on the UI loop, and WaitIdle runs before the next one is
            // sent.
            Ui.Invoke(() => _map.OnTouchEvent(MotionEvent.Obtain(downTime, eventTime, action, x, y)));
            Ui.WaitIdle();
        }

        private void Tap(float x, float y)
        {
            var t = SystemClock.UptimeMillis();
            Touch(t, t, MotionEventActions.Down, x, y);
            // Down and up come 50 ms apart at the same point.
            Touch(t, t + 50, MotionEventActions.Up, x, y);
        }

        /// <summary>
        /// Moves come after the 200 ms in which the map ignores them, in two steps.
        /// </summary>
        private void Drag(float x1, float y1, float x2, float y2)
        {
            var t = SystemClock.UptimeMillis();
            Touch(t, t, MotionEventActions.Down, x1, y1);
            Touch(t, t + 300, MotionEventActions.Move, (x1 + x2) / 2, (y1 + y2) / 2);
            // For example, Drag(150,100,150,200) sends moves at (150,150) after 300 ms and at
            // (150,200) after 350 ms, then lifts at 400 ms.
            Touch(t, t + 350, MotionEventActions.Move, x2, y2);
            Touch(t, t + 400, MotionEventActions.Up, x2, y2);
        }
    }
}
