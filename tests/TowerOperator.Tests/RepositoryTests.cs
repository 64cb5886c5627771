/*
 * Tests the SQLite store and TowerRepository directly, without driving any screen. The first test
 * writes a map, its features and a connect through SQLiteService and reads them back. It then
 * checks that a save replaces the whole feature set and that a deleted map takes its connects with
 * it. The second test imports a map and a device through TowerRepository. It checks that feature
 * and controller ids named in the import become the local ids.
 */
using System;
using System.Linq;
using Contract.Enum;
using Contract.Model;
using Contract.Model.Settings;
using Repository;
using SqLiteServices.Droid;
using Xunit;

namespace TowerOperator.Tests
{
    public class RepositoryTests
    {
        [Fact]
        public void MapWithFeaturesAndConnectionsReadsBack()
        {
            // A new home folder gives this test an empty database.
            AppHome.Fresh();
            var db = new SQLiteService();
            db.CreateRegionMap(new RegionMapM { RegionMapId = 1, RegionName = "Yard" });
            // The call takes the map's full feature set along with the map id.
            db.UpdateStaticFeatures(new[]
            {
                new StaticFeatureM { FeatureId = 1, RegionMapId = 1, StartX = 10, StartY = 20, EndX = 110, EndY = 20, StaticFeatureType = StaticFeatureType.Track },
                new StaticFeatureM { FeatureId = 2, RegionMapId = 1, StartX = 110, StartY = 20, EndX = 110, EndY = 120, Locked = true, Text = "Shed", StaticFeatureType = StaticFeatureType.Label }
            }, 1);
            // The connect runs from feature 1, attachment 2, to feature 2, attachment 1.
            db.UpdateFeatureConnects(new[] { new FeatureConnectM { RegionMapId = 1, SourceFeatureId = 1, DestFeatureId = 2, SourceLogicalDeviceTypeAttachmentId = 2, DestLogicalDeviceTypeAttachmentId = 1 } }, 1);

            // GetRegionMapTracks also returns the label. The rows are sorted by id because the
            // store's order is not relied on.
            var features = db.GetRegionMapTracks(1).OrderBy(f => f.FeatureId).ToArray();
            Assert.Equal("Yard", db.GetRegionMapSummary(1).RegionName);
            Assert.Equal(2, features.Length);
            Assert.Equal((110.0, 20.0), (features[0].EndX, features[0].EndY));
            Assert.True(features[1].Locked);
            Assert.Equal("Shed", features[1].Text);
            Assert.Equal(StaticFeatureType.Label, features[1].StaticFeatureType);
            var connect = Assert.Single(db.GetFeatureConnects(1));
            Assert.Equal((1, 2, 2, 1), (connect.SourceFeatureId, connect.DestFeatureId, connect.SourceLogicalDeviceTypeAttachmentId, connect.DestLogicalDeviceTypeAttachmentId));

            // A feature left out of the next save is deleted; the other is updated in place.
            features[0].EndX = 200;
            db.UpdateStaticFeatures(new[] { features[0] }, 1);
            Assert.Equal(200.0, Assert.Single(db.GetRegionMapTracks(1)).EndX);

            // A deleted map takes its connects with it, so a new map with its id starts bare.
            db.DeleteRegionMap(1);
            db.CreateRegionMap(new RegionMapM { RegionMapId = 1, RegionName = "Shed" });
            Assert.Empty(db.GetFeatureConnects(1));
        }

        [Fact]
        public void ImportsRenumberWhatTheyNameToTheLocalIds()
        {
            // The app's start registers the store that the repository finds.
            AppHome.Start();
            var db = new SQLiteService();
            var repository = new TowerRepository();

            // A map whose device is not known here: its connect keeps to the feature it names.
            var mapId = repository.UpdateMap(new RegionMapSM
            {
                RegionName = "Yard",
                MappedLogicalDevices = new[] { new MappedLogicalDeviceSM { FeatureId = 1, LogicalDeviceKey = Guid.NewGuid() } },
                StaticFeatures = new[] { new StaticFeatureSM { FeatureId = 2, StaticFeatureType = StaticFeatureType.Track } },
                FeatureConnects = new[] { new FeatureConnectSM { SourceFeatureId = 1, DestFeatureId = 2 } }
            }, 0);
            var connect = Assert.Single(db.GetFeatureConnects(mapId));
            // The connect's destination equals the local id of the single stored track, whatever
            // that id became.
            Assert.Equal(Assert.Single(db.GetRegionMapTracks(mapId)).FeatureId, connect.DestFeatureId);
            Assert.NotEqual(connect.DestFeatureId, connect.SourceFeatureId);

            // A device that is here already takes the local id of the controller its mapping names.
            db.InsertNewLocoControllerNets(new[] { new ControllerNetM { SSID = "Layout" } });
            db.CreateControllers(new[] { new ControllerM { ControllerId = 5, MacAddress = "02:00:7F:00:00:2A", DisplayName = "Shed", ControllerNetId = 1 } });
            db.CreateLogicalDevices(new[] { new LogicalDeviceSM { LogicalDeviceId = 1, LogicalDeviceName = "West", LogicalDeviceTypeId = 1, LogicalDeviceKey = Guid.NewGuid() } });
            db.CreateLogicalDeviceControlMappings(new[] { new LogicalDeviceControlMappingSM { LogicalDeviceId = 1, LogicalDeviceTypeControlId = 1 } });
            var imported = new[]
            {
                new LogicalDeviceSM
                {
                    LogicalDeviceName = "West", LogicalDeviceTypeId = 1, Attributes = new LogicalDeviceAttributeSM[0],
                    ControlMappings = new[] { new LogicalDeviceControlMappingSM { LogicalDeviceTypeControlId = 1, ControllerId = 2, ControllerMACAddress = "02:00:7F:00:00:2A", Channel = 2 } }
                }
            };
            // LookupMappedControllers runs first, and UpdateLogicalDevices takes its result.
            repository.UpdateLogicalDevices(imported, repository.LookupMappedControllers(imported));
            using (var cn = db.GetConnection())
                Assert.Equal((5, 2), cn.Query<LogicalDeviceControlMappingM>("select * from LogicalDeviceControlMappingM").Select(m => (m.ControllerId, m.Channel)).Single());
        }
    }
}
