/*
 * Describes a toolbox entry: its kind, a static feature type and a logical device view model.
 */
namespace Contract.Miscellaneous
{
	using Enum;
	using Model;

    public class ToolboxItem
    {
        public ToolboxItemType ToolboxItemType { get; set; }
		public StaticFeatureType StaticFeatureType { get; set; }
		public LogicalDeviceVM LogicalDevice { get; set; }
    }
}
