namespace Contract.Model
{
    /// <summary>
    /// The LogicalDeviceCategoryId values of the standard device categories.
    /// </summary>
    public enum LogicalDeviceCategoryIds
    {
        Switches = 1,
        Signals = 2,
        Lights = 3,
        Power = 4,
        Turntables = 5
    }
}
