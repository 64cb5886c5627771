/*
 * Plain data record holding the raw string value of one attribute for one state of a logical
 * device type.
 */
namespace Contract.Model
{
    public class LogicalDeviceTypeStateAttributeValueM
    {
        public int LogicalDeviceTypeId { get; set; }
        public int LogicalDeviceTypeStateId { get; set; }
        public int LogicalDeviceTypeAttributeId { get; set; }
        public string RawValue { get; set; }
    }
}
