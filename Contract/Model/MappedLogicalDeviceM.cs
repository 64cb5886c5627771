namespace Contract.Model
{
    /// <summary>
    /// Stored placement of a logical device on a map; the columns are those of
    /// MappedLogicalDeviceSM.
    /// </summary>
    public class MappedLogicalDeviceM : MappedLogicalDeviceSM
    {
    }
}
