using System.Linq;
using Contract.Enum;
using Contract.Model;
using SqLiteServices.Droid;
using Xunit;

namespace TowerOperator.Tests
{
    public class RepositoryTests
    {
        [Fact]
        public void MapWithFeaturesAndConnectionsReadsBack()
        {
            AppHome.Fresh();
            var db = new SQLiteService();
            db.CreateRegionMap(new RegionMapM { RegionMapId = 1, RegionName = "Yard" });
            db.UpdateStaticFeatures(new[]
            {
                new StaticFeatureM { FeatureId = 1, RegionMapId = 1, StartX = 10, StartY = 20, EndX = 110, EndY = 20, StaticFeatureType = StaticFeatureType.Track },
                new StaticFeatureM { FeatureId = 2, RegionMapId = 1, StartX = 110, StartY = 20, EndX = 110, EndY = 120, Locked = true, Text = "Shed", StaticFeatureType = StaticFeatureType.Label }
            }, 1);
            db.UpdateFeatureConnects(new[] { new FeatureConnectM { RegionMapId = 1, SourceFeatureId = 1, DestFeatureId = 2, SourceLogicalDeviceTypeAttachmentId = 2, DestLogicalDeviceTypeAttachmentId = 1 } }, 1);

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
        }
    }
}
