/*
 * A data holder for a static map feature: its id, name, StaticFeatureType and representation type.
 */
using Contract.Enum;

namespace Contract.Model
{
	public class MapFeatureVM
	{
	    public int MapFeatureId { get; set; }
	    public string MapFeatureName { get; set; }
        public StaticFeatureType StaticFeatureType { get; set; }
	    public string RepresentationType { get; set; }
	}
}
