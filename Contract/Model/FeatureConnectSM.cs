namespace Contract.Model
{
    /// <summary>
    /// Serialisable form of a feature connection; the members are those of FeatureConnectM.
    /// </summary>
    public class FeatureConnectSM : FeatureConnectM
    {
    }
}
