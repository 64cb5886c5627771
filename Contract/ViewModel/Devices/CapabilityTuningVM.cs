/*
 * View-model copy of a capability tuning definition that adds two change-notifying string values,
 * CurrentValue and NewValue, for binding. The copied definition properties are plain and raise no
 * notifications.
 */
using Contract.Enum;
using Contract.Interface;

namespace Contract.ViewModel.Devices
{
    public class CapabilityTuningVM : Model.BaseVM
    {
        public int CapabilityTypeTuningId { get; set; }
        public int CapabilityTypeId { get; set; }
        public string DisplayName { get; set; }
        public TuningValueType TuningValueType { get; set; }
        public int MaxCharacters { get; set; }
        public int MinimumIntValue { get; set; }
        public int MaximumIntValue { get; set; }
        public string Command { get; set; }
        private string _currentValue;
        /// <summary>
        /// Raises a change notification on every set, even when the new value equals the old one.
        /// </summary>
        public string CurrentValue
        {
            get { return _currentValue; }
            set
            {
                _currentValue = value;
                NotifyPropertyChanged("CurrentValue");
            }
        }

        private string _newValue;
        /// <summary>
        /// Kept apart from CurrentValue: setting either one never changes or notifies the other.
        /// </summary>
        public string NewValue
        {
            get { return _newValue; }
            set
            {
                _newValue = value;
                NotifyPropertyChanged("NewValue");
            }
        }
    }
}
