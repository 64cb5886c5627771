namespace Contract.Model
{
    /// <summary>
    /// Stored device type. LogicalDeviceTypeName is a resource key, and RepresentationType a
    /// type name pattern formatted with the platform name.
    /// </summary>
    public class LogicalDeviceTypeM
    {
        public int LogicalDeviceTypeId { get; set; }
        public int LogicalDeviceCategoryId { get; set; }
        public string LogicalDeviceTypeName { get; set; }
        public string RepresentationType { get; set; }
        public string ConfigurationImage { get; set; }
        public string Assembly { get; set; }
    }
}
