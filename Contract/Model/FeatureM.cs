/*
 * Plain data record for a feature on a region map, with a lock flag and a modified state.
 */
namespace Contract.Model
{
    using Enum;

    public class FeatureM
    {
        public int FeatureId { get; set; }
        public int RegionMapId { get; set; }
        public bool Locked { get; set; }
        public ModifiedState ModifiedState { get; set; }
    }
}
