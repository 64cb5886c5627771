/*
 * Models a fixed map feature that runs from a start point to an end point, with a Z value,
 * optional text and a StaticFeatureType. A copy constructor duplicates such a feature.
 */
using Contract.Enum;

namespace Contract.Model
{
    public class StaticFeatureM:FeatureM
    {
        public double StartX { get; set; }
        public double StartY { get; set; }
        public double EndX { get; set; }
        public double EndY { get; set; }
        public double ZValue { get; set; }
        public string Text { get; set; }
        public StaticFeatureType StaticFeatureType { get; set; }

        public StaticFeatureM()
        {

        }

        /// <summary>
        /// Worked out from StaticFeatureType on every read with no setter, so it follows any later
        /// change of type.
        /// </summary>
        public bool IsTrackRoute
        {
            get
            {
                return StaticFeatureType == StaticFeatureType.Track;
            }
        }

        /// <summary>
        /// Copies the base id, region and lock plus every value this class declares.
        /// </summary>
        public StaticFeatureM(StaticFeatureM original)
        {
            FeatureId = original.FeatureId;
            RegionMapId = original.RegionMapId;
            Locked = original.Locked;
            StartX = original.StartX;
            StartY = original.StartY;
            EndX = original.EndX;
            EndY = original.EndY;
            ZValue = original.ZValue;
            Text = original.Text;
            StaticFeatureType = original.StaticFeatureType;
        }

    }
}
