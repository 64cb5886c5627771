namespace Contract.Model
{
    /// <summary>
    /// Stored controller on a controller net. ControllerNetName is filled only by queries that
    /// join the net table.
    /// </summary>
    public class ControllerM
    {
        public int ControllerId { get; set; }
        public string DisplayName { get; set; }
        public string Product { get; set; }
        public string IPAddress { get; set; }
        public string MacAddress { get; set; }
        public string SSid { get; set; }
        public string APSSID { get; set; }
        public int ControllerNetId { get; set; }
        public string ControllerNetName { get; set; }
    }
}
