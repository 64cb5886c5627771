/*
 * Pairs a region map's integer id with its display name.
 */
namespace Contract.Model
{
    public class RegionMapM
    {
        public int RegionMapId { get; set; }
        public string RegionName { get; set; }
    }
}
