/*
 * Plain data record for a capability type: its id, display name, and two command strings.
 */
using Contract.Enum;

namespace Contract.Model
{
    public class CapabilityTypeM
    {
        public int CapabilityTypeId { get; set; }
        public string DisplayName { get; set; }
        public string Command { get; set; }
        public string SettingsCommand { get; set; }
    }
}
