namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// How the call cells window is shown.
    /// </summary>
    public enum CellSize
    {
        Minimized,
        Maximized
    }

    /// <summary>
    /// How the quick dialer matches what is typed.
    /// </summary>
    public enum QuickDialerMatchType
    {
        ExactUpToPriority3
    }

    public enum QUICKDIALER_VERSION
    {
        QD_VERSION_QD8 = 8
    }

    /// <summary>
    /// Version of the installed AutoCHM Outlook form.
    /// </summary>
    public enum VersionOfAutoCHM_OFT
    {
        Unknown
    }
}
