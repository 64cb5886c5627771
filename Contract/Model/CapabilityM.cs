namespace Contract.Model
{
    /// <summary>
    /// Stored capability row; the columns are those of CapabilitySM.
    /// </summary>
    public class CapabilityM : CapabilitySM
    {
    }
}
