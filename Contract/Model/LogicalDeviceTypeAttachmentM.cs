/*
 * Plain data record naming an attachment, by id and display name, of a logical device type.
 */
namespace Contract.Model
{
    public class LogicalDeviceTypeAttachmentM
    {
        public int LogicalDeviceTypeAttachmentId { get; set; }
        public int LogicalDeviceTypeId { get; set; }
        public string DisplayName { get; set; }
    }
}
