namespace EvroTro.OutlookAddins.Utils
{
    /// <summary>
    /// The notifiers the add-ins show on the shared tray; at most one of each shows at a time.
    /// </summary>
    public enum NotifierID
    {
        SysError,
        AuthTokenFailed,
        AddinNotConnected,
        AddinLoginFailed,
        VMOutlookAddin
    }
}
