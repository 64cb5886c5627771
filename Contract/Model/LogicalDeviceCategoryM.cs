/*
 * Plain data record for a logical device category; IsTrackRoute starts out false.
 */
namespace Contract.Model
{
    public class LogicalDeviceCategoryM
    {
        public int LogicalDeviceCategoryId { get; set; }
        public string DisplayName { get; set; }
        public bool IsTrackRoute { get; set; } = false;
    }
}
