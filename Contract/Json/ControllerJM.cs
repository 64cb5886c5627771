/*
 * Define JSON models for a channel with its integer capability and for a controller's identity and
 * network details; ControllerJM adds these to the IPAddress inherited from BaseJM.
 */
namespace Contract.Json
{
    using System;

    public class CapabilityJM
    {
        public Int32 Channel { get; set; }
        public Int32 capability { get; set; }
    }

    public class ControllerJM : BaseJM
    {
        public String Capability { get; set; }
        public String Product { get; set; }
        public String DisplayName { get; set; }
        public String MacAddress { get; set; }
        public String SSid { get; set; }
    }
}
