namespace Contract.Enum
{
    /// <summary>
    /// The state names in which a power district's power is on.
    /// </summary>
    public enum LensType
    {
        Up,
        Down,
        UpExt,
        DownExt,
        UpCh1,
        DownCh1,
        UpCh2,
        DownCh2
    }
}
