/*
 * Tells whether a toolbox entry stands for a logical device or a static feature.
 */
namespace Contract.Enum
{
	public enum ToolboxItemType
	{
		LogicalDevice,
		StaticFeature
	}
}
