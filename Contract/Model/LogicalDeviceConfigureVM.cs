/*
 * A logical device view model with an extra configuration image and a typed view of its controls.
 */
using System.Collections.Generic;
using Contract.Enum;

namespace Contract.Model
{
	public class LogicalDeviceConfigureVM : LogicalDeviceVM
	{
		public string ConfigurationImage { get; set; }

	    /// <summary>
	    /// The as-cast yields null unless the sequence in Controls really is an
	    /// IEnumerable&lt;LogicalDeviceControlConfigVM&gt;.
	    /// </summary>
	    public IEnumerable<LogicalDeviceControlConfigVM> ControlConfigs => Controls as IEnumerable<LogicalDeviceControlConfigVM>;
	}
}
