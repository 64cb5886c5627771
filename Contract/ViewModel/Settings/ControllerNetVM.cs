/*
 * Copies a stored controller network record into a view model and derives from it a dotted subnet
 * string and a flag that marks controller access points. The view model keeps no reference to the
 * record, so edits made here reach it only when SettingsVM copies them back.
 */
using Contract.Enum;
using Contract.Model.Settings;

namespace Contract.ViewModel.Settings
{
    public class ControllerNetVM : Model.BaseVM
    {
        public int ControllerNetId { get; set; }
        public NetworkType NetType { get; set; }
        public string DisplayName { get; set; }
        private string _sSID;
        /// <summary>
        /// Unlike the notifying properties in SettingsVM, this setter raises no change
        /// notification.
        /// </summary>
        public string SSID
        {
            get { return _sSID; }
            set
            {
                _sSID = value;
            }
        }
        public int Subnet1 { get; set; }
        public int Subnet2 { get; set; }
        public int Subnet3 { get; set; }
        public int StartIP { get; set; }
        public int EndIP { get; set; }
        public string Password { get; set; }
        public string SubnetString
        {
            get
            {
                return Subnet3.ToString() + "." + Subnet2.ToString() + "." + Subnet1.ToString() + ".0";
            }
        }
        /// <summary>
        /// True only for NetworkType.ControllerAP; any other NetType gives false.
        /// </summary>
        public bool IsControllerNet
        {
            get
            {
                return NetType == NetworkType.ControllerAP;
            }
        }

        /// <summary>
        /// Dereferences controllerNetM, so it must not be null. Each field is read once here, so
        /// later changes to the record are not seen.
        /// </summary>
        public ControllerNetVM(ControllerNetM controllerNetM)
        {
            ControllerNetId = controllerNetM.ControllerNetId;
            SSID = controllerNetM.SSID;
            NetType = controllerNetM.NetType;
            DisplayName = controllerNetM.DisplayName;
            Subnet1 = controllerNetM.Subnet1;
            Subnet2 = controllerNetM.Subnet2;
            Subnet3 = controllerNetM.Subnet3;
            StartIP = controllerNetM.StartIP;
            EndIP = controllerNetM.EndIP;
            Password = controllerNetM.Password;
        }
    }
}
