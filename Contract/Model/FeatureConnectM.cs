/*
 * Plain data record joining a source feature and a destination feature on one region map, each
 * through its own attachment id.
 */
namespace Contract.Model
{
    public class FeatureConnectM
    {
        public int RegionMapId { get; set; }
        public int SourceFeatureId { get; set; }
        public int DestFeatureId { get; set; }
        public int SourceLogicalDeviceTypeAttachmentId { get; set; }
        public int DestLogicalDeviceTypeAttachmentId { get; set; }
    }
}
