/*
 * Stores a controller network's settings: its type, display name, SSID and password, three subnet
 * values, and StartIP and EndIP bounds, each held as a plain int.
 */
namespace Contract.Model.Settings
{
    using Contract.Enum;

    public class ControllerNetM
    {
        public int ControllerNetId { get; set; }
        public NetworkType NetType { get; set; }
        public string DisplayName { get; set; }
        public string SSID { get; set; }
        public int Subnet1 { get; set; }
        public int Subnet2 { get; set; }
        public int Subnet3 { get; set; }
        public int StartIP { get; set; }
        public int EndIP { get; set; }
        public string Password { get; set; }
    }
}
