/*
 * Drives the Map tab through AndroidHost.Device commands, mostly with fixed waits rather than
 * polling. StartWithMap gives a fresh app on the Map tab with a new map "Yard". PlaceTrack then
 * adds one track where a tap at (100,100) yields the segment (100,100)-(200,100). Tests check the
 * rendered text from "show". Some also open SQLiteService directly in the same fresh home, to see
 * what a save, delete or import left in the store.
 */
using System;
using System.IO;
using System.Linq;
using SqLiteServices.Droid;
using Xunit;

namespace TowerOperator.Tests
{
    /// <summary>
    /// Map files and map editing, through MainActivity on the host.
    /// </summary>
    public class MapJobTests
    {
        private static AndroidHost.Device StartWithMap()
        {
            // The app starts without arguments. The network scan popup is cancelled next, so the
            // Map tab can be reached.
            var device = AppHome.Start();
            device.Run("click ScanNetsCancel");
            device.Run("click Map");
            // The 300 ms lets the Map tab load before NewMapButton is clicked.
            device.Run("wait 300");
            NewMap(device, "Yard");
            return device;
        }

        /// <summary>
        /// Creates a map through its popup. Other test classes can call this helper as well.
        /// </summary>
        internal static void NewMap(AndroidHost.Device device, string name)
        {
            device.Run("click NewMapButton");
            device.Run("type CreateMapNameTextBox " + name);
            device.Run("click CreateMapContinue");
            // The popup shows its message for a second before it closes.
            device.Run("wait 1100");
        }

        /// <summary>
        /// Enters edit mode, chooses the Track tool and taps once. The new track is left
        /// unselected, so tests tap on it again to select it.
        /// </summary>
        private static void PlaceTrack(AndroidHost.Device device)
        {
            device.Run("click EditModeButton");
            device.Run("wait 300");
            device.Run("select MapFeatures Track");
            device.Run("touch 100 100");
        }

        [Fact]
        public void CreatedMapIsSelectedAndReopensAfterARestart()
        {
            var device = StartWithMap();
            Assert.Contains("[x] 1 Yard", device.Run("show"));

            // AndroidHost.Device.Start is called directly, not AppHome.Start. HOME therefore still
            // points at the first app's folder, and the restarted app sees the map the first one
            // created.
            var restarted = AndroidHost.Device.Start();
            restarted.Run("click ScanNetsCancel");
            restarted.Run("click Map");
            restarted.Run("wait 300");
            restarted.Run("pick MapPicker Yard");
            restarted.Run("wait 500");
            var screen = restarted.Run("show");
            Assert.Contains("[x] 1 Yard", screen);
            Assert.DoesNotContain("NoMapSelectedMessage", screen);
            // The crashes of both app instances count.
            Assert.Empty(device.Crashes.Concat(restarted.Crashes));
        }

        [Fact]
        public void FeatureIsPlacedMovedUndoneNudgedSavedAndReloaded()
        {
            var device = StartWithMap();
            PlaceTrack(device);
            Assert.Contains("#1 Track (100,100)-(200,100)", device.Run("show"));

            // A tap at the track's middle selects it. The four-number touch then drags it 50 down,
            // so both ends move from y 100 to y 150.
            device.Run("touch 150 100");
            device.Run("touch 150 100 150 150");
            Assert.Contains("#1 Track (100,150)-(200,150) selected", device.Run("show"));
            device.Run("click UndoButton");
            // The "\n" makes sure nothing follows the coordinates. Undo puts the track back and
            // also leaves it unselected.
            Assert.Contains("#1 Track (100,100)-(200,100)\n", device.Run("show"));

            device.Run("touch 150 100");
            // With the track selected again, DpadRight nudges it 5 to the right, from
            // (100,100)-(200,100) to (105,100)-(205,100).
            device.Run("key DpadRight");
            device.Run("click SaveMapButton");
            device.Run("click Exit");
            device.Run("wait 500");
            device.Run("pick MapPicker 0");
            // Picking 0 and then Yard makes the picker choose Yard again. The nudged coordinates
            // that follow come from the saved map.
            device.Run("pick MapPicker Yard");
            device.Run("wait 500");
            Assert.Contains("#1 Track (105,100)-(205,100)", device.Run("show"));
            Assert.Empty(device.Crashes);
        }

        [Fact]
        public void TurntableAndDimmerArePlacedATrackJoinsTheTurntableAndATapTurnsIt()
        {
            // Creating a device needs an operating network, which the network scan gives.
            var device = AppHome.Start("--wifi", "Layout");
            device.Run("click ScanNetsContinue");
            device.Run("wait 300");
            // Continue starts the scan; cancelling its popup a moment later still leaves the
            // networks found so far for SaveSettings to store.
            device.Run("click ScanNetsCancel");
            device.Run("click SaveSettings");
            device.Run("answer yes");
            device.Run("click DeviceTab");
            device.Run("wait 700");
            // Each pass picks a category and then picks the type by name, not by index as Create
            // in DeviceJobTests does. The 800 ms lets the popup close.
            foreach (var (category, type, name) in new[] { ("Turntables", "12-track turntable", "TT"), ("Lights", "Dimmable light", "D1") })
            {
                device.Run("pick LogicalDeviceCategoryPicker " + category);
                device.Run("wait 500");
                device.Run("click NewLogicalDevice");
                device.Run("type NewLogicalDeviceNameTextBox " + name);
                device.Run("pick NewLogicalDeviceTypePicker " + type);
                device.Run("click LogicalDeviceCreateContinue");
                device.Run("wait 800");
            }
            device.Run("click Map");
            device.Run("wait 300");
            NewMap(device, "Yard");

            device.Run("click EditModeButton");
            device.Run("wait 300");
            device.Run("select LogicalDevices TT");
            device.Run("touch 300 300");
            device.Run("select LogicalDevices D1");
            device.Run("touch 600 300");
            // Track 1 of the turntable ends 60 to the right of its centre.
            device.Run("select MapFeatures Track");
            // Dropping a track at (365,303) gives a segment 5 right of and 3 below the turntable
            // end at (360,300).
            device.Run("touch 365 303");
            // Dragging from a point on the track by (-2,-3) would leave it at (363,300)-(463,300).
            // The later screen shows (360,300)-(460,300), because it snaps onto the turntable end.
            device.Run("touch 400 303 398 300");
            device.Run("click SaveMapButton");
            var store = new SQLiteService();
            // The store holds only this map, so Single finds its id. The save leaves exactly one
            // connection.
            var connection = Assert.Single(store.GetFeatureConnects(store.GetRegionMapSummaries().Single().RegionMapId));
            // The connection links feature 1, attachment 1, to feature 3, attachment 1; feature 3
            // is the track, per the screen asserted below.
            Assert.Equal((1, 1, 3, 1), (connection.SourceFeatureId, connection.SourceLogicalDeviceTypeAttachmentId,
                connection.DestFeatureId, connection.DestLogicalDeviceTypeAttachmentId));

            device.Run("click Exit");
            device.Run("wait 500");
            // After Exit, the taps operate the devices rather than place them. The turntable then
            // reports Track2 and the dimmer Off.
            device.Run("touch 300 300");
            device.Run("touch 600 300");
            var screen = device.Run("show");
            Assert.Contains("#3 Track (360,300)-(460,300)", screen);
            Assert.Contains("\"TT\" (300,300) state Track2", screen);
            Assert.Contains("\"D1\" (600,300) state Off", screen);
            Assert.Empty(device.Crashes);
        }

        [Fact]
        public void MapExportedToATomFileIsImportedBackAfterItIsDeleted()
        {
            var device = StartWithMap();
            PlaceTrack(device);
            device.Run("click SaveMapButton");
            device.Run("click Exit");
            device.Run("wait 500");

            device.Run("click ExportMapButton");
            device.Run("type ExportMapFileNameTextBox yard");
            device.Run("click ExportMapContinue");
            device.Run("wait 1100");
            var file = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Download", "yard.tom");
            // The export is a text file in HOME/Download with the ".tom" extension added, and it
            // contains a ZValue entry.
            Assert.Contains("\"ZValue\": 1.0", File.ReadAllText(file));

            device.Run("click DeleteMapButton");
            device.Run("click DeleteMapContinue");
            device.Run("wait 1100");
            // The delete removed the only map from the store, so the import below cannot reuse it.
            Assert.Empty(new SQLiteService().GetRegionMapSummaries());

            device.Run("click ImportMapButton");
            device.Run("select ImportFiles yard");
            device.Run("click ImportMapContinue");
            device.Run("wait 1100");
            device.Run("pick MapPicker Yard");
            device.Run("wait 500");
            // The check leaves out the feature number and asserts only the coordinates that came
            // through the file.
            Assert.Contains("Track (100,100)-(200,100)", device.Run("show"));
            Assert.Empty(device.Crashes);
        }

        [Fact]
        public void AnExportThatCannotBeWrittenShowsItsFailure()
        {
            var device = StartWithMap();
            // A folder already takes the file's name, so the file cannot be written.
            Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Download", "yard.tom"));

            device.Run("click ExportMapButton");
            device.Run("type ExportMapFileNameTextBox yard");
            device.Run("click ExportMapContinue");
            device.Run("wait 1100");
            var screen = device.Run("show");
            Assert.Contains("ExportMapPopup", screen);
            // The popup stays open and shows a non-empty message in red.
            Assert.Matches("ExportMapMessage Label \"[^\"]+\" color=#FFFF8A80", screen);
        }

        [Fact]
        public void AnEmptyMapNameIsRefused()
        {
            var device = StartWithMap();

            device.Run("click NewMapButton");
            device.Run("click CreateMapContinue");
            Assert.Contains("CreateMapMessage Label \"Please enter a name for the map.\"", device.Run("show"));
            // The refused create adds no row; only the Yard map from StartWithMap exists.
            Assert.Single(new SQLiteService().GetRegionMapSummaries());
        }

        [Fact]
        public void ALockedFeatureDoesNotMove()
        {
            var device = StartWithMap();
            PlaceTrack(device);
            device.Run("touch 150 100");
            device.Run("click LockButton");

            // Neither the drag nor the nudge key may move a locked track.
            device.Run("touch 150 100 150 200");
            device.Run("key DpadRight");
            var screen = device.Run("show");
            Assert.Contains("#1 Track (100,100)-(200,100) selected locked", screen);
            // While the selection is locked, the nudge button is disabled.
            Assert.Contains("NudgeRightButton ImageControl image=NudgeRight disabled", screen);
        }

        [Fact]
        public void UndoAfterSaveChangesNothing()
        {
            var device = StartWithMap();
            PlaceTrack(device);
            device.Run("click SaveMapButton");
            // The save leaves nothing to undo, so the Undo button is disabled.
            Assert.Contains("UndoButton ImageControl image=Undo disabled", device.Run("show"));

            // Ctrl is held down around the Z key so the app receives Ctrl+Z, and the track must
            // stay where it was saved.
            device.Run("key CtrlLeft down");
            device.Run("key Z");
            device.Run("key CtrlLeft up");
            Assert.Contains("#1 Track (100,100)-(200,100)", device.Run("show"));
        }
    }
}
