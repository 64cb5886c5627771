namespace Contract.Enum
{
    /// <summary>
    /// The standard device categories, by LogicalDeviceCategoryId.
    /// </summary>
    public enum SDeviceCategory
    {
        Switching = 1,
        Signaling = 2,
        Lighting = 3,
        Power = 4,
        Turntable = 5
    }
}
