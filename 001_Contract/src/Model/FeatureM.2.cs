namespace Contract.Model
{
    using Enum;

    /// <summary>
    /// This is the base class for features, and it carries their change state.
    /// </summary>
    public class FeatureM
    {
        public int FeatureId { get; set; }
        public int RegionMapId { get; set; }
        public ModifiedState ModifiedState { get; set; }
    }
}
