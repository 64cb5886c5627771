/*
 * Plain data record for one tuning value of a capability type: its display name, value type,
 * command string, a character limit, and integer minimum and maximum bounds.
 */
using Contract.Enum;

namespace Contract.Model
{
    public class CapabilityTypeTuningM
    {
        public int CapabilityTypeTuningId { get; set; }
        public int CapabilityTypeId { get; set; }
        public string DisplayName { get; set; }
        public TuningValueType TuningValueType { get; set; }
        public int MaxCharacters { get; set; }
        public int MinimumIntValue { get; set; }
        public int MaximumIntValue { get; set; }
        public string Command { get; set; }
    }
}
