using System.Collections.Generic;

namespace Contract.Model
{
    /// <summary>
    /// Serialisable form of one controller with its capabilities.
    /// </summary>
    public class ControllerSM : ControllerM
    {
        public IEnumerable<CapabilitySM> Capabilities { get; set; }
    }

    /// <summary>
    /// Serialisable container for a set of controllers.
    /// </summary>
    public class ControllersSM
    {
        public IEnumerable<ControllerSM> Controllers { get; set; }
    }
}
