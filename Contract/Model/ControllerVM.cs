/*
 * Holds controller fields for data binding through BaseVM's change event. Only HomeNetSSID,
 * IsOnline, Name and the New-prefixed properties raise notifications. The other auto-properties
 * change silently, so a bound view sees their new values only when it reads them again.
 * OnlineStatus is computed from IsOnline rather than stored.
 */
using System.Collections.Generic;

namespace Contract.Model
{
    public class ControllerVM : BaseVM
    {        
        public int ControllerId { get; set; }
        public string DisplayName { get; set; }
        public string Product { get; set; }
        public string MacAddress { get; set; }
        public string IPAddress { get; set; }
        public string SSid { get; set; }
        public string APSSID { get; set; }
        public string SerialNumber { get; set; }
        public string HomeNetPassword { get; set; }
        string _homeNetSSID;
        /// <summary>
        /// The event is raised on every set, even when the value is unchanged.
        /// </summary>
        public string HomeNetSSID { get { return _homeNetSSID; } set { _homeNetSSID = value; NotifyPropertyChanged("HomeNetSSID");  } }
        public string RestartCount { get; set; }
        public string FirmwareVersion { get; set; }
        
        bool _isOnline;
        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                _isOnline = value;
                NotifyPropertyChanged("IsOnline");
                // OnlineStatus has no setter or field of its own, so its name is raised here.
                // Without this, a view bound to OnlineStatus would keep showing the old text.
                NotifyPropertyChanged("OnlineStatus");
            }
        }

        public string OnlineStatus
        {
            // For example, IsOnline true gives "On-line", and false (the default for a new
            // instance) gives "Off-line".
            get { return IsOnline ? "On-line" : "Off-line"; }
        }
        public IEnumerable<CapabilityVM> Capabilities { get; set; }

        string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The New-prefixed values are stored apart from Name, SerialNumber, SSid and
        /// HomeNetPassword, so setting them does not change those properties.
        /// </summary>
        string _newName;
        public string NewName
        {
            get { return _newName; }
            set
            {
                _newName = value;
                NotifyPropertyChanged("NewName");
            }
        }

        string _newSerialNumber;
        public string NewSerialNumber
        {
            get { return _newSerialNumber; }
            set
            {
                _newSerialNumber = value;
                NotifyPropertyChanged("NewSerialNumber");
            }
        }

        string _newSSID;
        public string NewSSID
        {
            get { return _newSSID; }
            set
            {
                _newSSID = value;
                NotifyPropertyChanged("NewSSID");
            }
        }

        string _newPassword;
        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                _newPassword = value;
                NotifyPropertyChanged("NewPassword");
            }
        }        
    }
}
