namespace Contract.Model
{
    /// <summary>
    /// A specialized view model for LogicalDeviceAttributes of type Boolean.
    /// </summary>
    public class LogicalDeviceBooleanAttributeVM : LogicalDeviceAttributeVM
    {
        public bool AttributeValue
        {
            get
            {
                // Case-sensitive: only the exact text "true" is true; null, empty, "True" or any
                // other text is false.
                return RawValue == "true";
            }

            set
            {
                // Writes lowercase text so the getter reads it back unchanged.
                RawValue = value ? "true" : "false";
            }
        }
    }
}
