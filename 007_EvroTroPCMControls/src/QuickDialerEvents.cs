/*
 * Declares seven event delegate types for the quick dialer controls, each in its own region and
 * each with the standard .NET (object sender, args) signature.
 */
namespace EvroTro.PCM.Controls
{
    #region QuickDialerFilterEvents

    public delegate void QuickDialerFilterEventHandler(object sender, QuickDialerFilterEventArgs e);

    #endregion

    #region QuickDialerNavigationEvents

    public delegate void QuickDialerNavigationEventHandler(object sender, QuickDialerNavigationEventArgs e);

    #endregion

    #region QuickDialerActionEvents

    /// <summary>
    /// Both IQuickDialer and IQuickDialerListUI declare an event of this type and one of the
    /// contact-action type.
    /// </summary>
    public delegate void QuickDialerActionEventHandler(object sender, QuickDialerActionEventArgs e);

    #endregion

    #region QuickDialerContactActionEvents

    public delegate void QuickDialerContactActionEventHandler(object sender, QuickDialerContactActionEventArgs e);

    #endregion

    #region QuickDialerSelectionEvents

    /// <summary>
    /// Only IQuickDialerListUI exposes an event of this type, while IQuickDialer exposes filter and
    /// navigation events instead.
    /// </summary>
    public delegate void QuickDialerSelectionEventHandler(object sender, QuickDialerSelectionEventArgs e);

    #endregion

    #region QuickDialerVoiceMailClickEvents

    public delegate void QuickDialerVoiceMailClickEventHandler(object sender, QuickDialerVoiceMailClickEventArgs e);

    #endregion

    #region PopupCancelEvents

    public delegate void PopupCancelEventHandler(object sender, PopupCancelEventArgs e);

    #endregion
}
