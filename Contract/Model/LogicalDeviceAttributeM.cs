/*
 * Pairs a logical device and an attribute definition with the value kept as raw text.
 */
namespace Contract.Model
{
    public class LogicalDeviceAttributeM
    {
        public int LogicalDeviceId { get; set; }

        public int LogicalDeviceTypeAttributeId { get; set; }

        public string RawValue { get; set; }
    }
}
