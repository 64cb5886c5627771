namespace Contract.Enum
{
    /// <summary>
    /// Device categories by LogicalDeviceCategoryId. Signaling is the category whose devices
    /// switch track power on and off: the power districts, with their ON/OFF transitions.
    /// </summary>
    public enum SDeviceCategory
    {
        Signaling = 4
    }
}
