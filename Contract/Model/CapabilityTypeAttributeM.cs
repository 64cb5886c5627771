/*
 * Plain data record linking a named attribute, typed by a CapabilityAttributeType value, to a
 * capability type by id.
 */
using Contract.Enum;

namespace Contract.Model
{
    public class CapabilityTypeAttributeM
    {
        public int CapabilityTypeAttributeId { get; set; }
        public int CapabilityTypeId { get; set; }
        public string AttributeName { get; set; }
        public CapabilityAttributeType AttributeType { get; set; }
    }
}
