namespace Contract.Model
{
    /// <summary>
    /// LogicalDeviceCategoryId values of the standard device categories.
    /// </summary>
    public enum LogicalDeviceCategoryIds
    {
        Power = 4
    }
}
