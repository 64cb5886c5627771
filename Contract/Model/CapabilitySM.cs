/*
 * Plain data class holding a capability id, with its controller id, controller channel and
 * capability type id.
 */
namespace Contract.Model
{
    public class CapabilitySM
    {
        public int CapabilityId { get; set; }
        public int ControllerId { get; set; }
        public int ControllerChannel { get; set; }
        public int CapabilityTypeId { get; set; }
    }
}
