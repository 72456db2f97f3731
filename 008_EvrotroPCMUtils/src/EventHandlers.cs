/*
 * Declares the delegate types that the library's events use; none holds code. Most follow the
 * sender-plus-event-args pattern, so a new handler type can be added the same way. Four break it:
 * AudioUploadFileSavedEventHandler and DownloadError take only the sender,
 * DownloadCompleteEventHandler takes the rule list itself, and ConfBridgeSessionFailedEventHandler
 * takes no sender at all.
 */
using System.Collections.Generic;

namespace EvroTro.PCM.Utils
{
    public delegate void AcceptVideoEventHandler(object sender, AcceptVideoEventArgs e);
    public delegate void AssignmentChangeCompletionEventHandler(object sender, AssignmentChangeCompletionEventArgs e);
    public delegate void AudioFileLoadedEventHandler(object sender, AudioFileLoadedEventArgs e);
    public delegate void AudioFileOpErrorEventHandler(object sender, AudioFileOpErrorEventArgs e);
    /// <summary>
    /// This and the next delegate type the audio provider's FileReadyToSaveEvent and StatusChanged;
    /// its FileLoadedEvent uses AudioFileLoadedEventHandler, while its errors go through
    /// VoiceMailEvents.ErrorEventHandler, not AudioFileOpErrorEventHandler.
    /// </summary>
    public delegate void AudioFileReadyToSaveEventHandler(object sender, AudioFileReadyToSaveEventArgs e);
    public delegate void AudioFileStatusEventHandler(object sender, AudioFileStatusEventArgs e);
    /// <summary>
    /// Carries no event-args object, so a handler learns of the saved upload only from the sender
    /// it is given.
    /// </summary>
    public delegate void AudioUploadFileSavedEventHandler(object sender);
    public delegate void BCAItemAlertEventHandler(object sender, BCAItemAlertEventArgs e);
    public delegate void BCAItemUpdateEventHandler(object sender, BCAItemUpdateEventArgs e);
    public delegate void BooleanEventHandler(object sender, BooleanEventArgs e);
    public delegate void CASPresenceChangedEventHandler(object sender, CASPresenceChangedEventArgs e);
    public delegate void CSISEventChannelTestEventHandler(object sender, CSISEventChannelTestEventArgs e);
    public delegate void CSISStateChangedEventHandler(object sender, CSISStateChangeEventArgs e);
    public delegate void CallChangedEventHandler(object sender, CallChangedEventArgs e);
    public delegate void CallControlEventHandler(object sender, CallControlEventArgs e);
    public delegate void CallGenerationErrorEventHandler(object sender, CallGenerationErrorEventArgs e);
    public delegate void CallGuidChangedEventHandler(object sender, CallGuidChangedEventArgs e);
    public delegate void CallHandlerInfoEventHandler(object sender, CallHandlerInfoEventArgs e);
    public delegate void CallHandlingModeChangeEventHandler(object sender, CallHandlingModeChangeEventArgs e);
    public delegate void CallPropertiesContactIds(object sender, CallPropertiesContactIdsEventArgs e);
    public delegate void CallStatusEventHandler(object sender, CallStatusEventArgs e);
    public delegate void ChangeHideExtsWithOtherPrefixEventHandler(object sender, ChangeHideExtsWithOtherPrefixEventArgs e);
    public delegate void ConfBridgeSessionEventHandler(object sender, ConfBridgeSessionEventArgs e);
    /// <summary>
    /// Has no sender parameter, so a handler identifies the failed session only by the guid string,
    /// alongside the error text and a flag.
    /// </summary>
    public delegate void ConfBridgeSessionFailedEventHandler(string strGuid, string strErrorMsg, bool bUseDefault);
    public delegate void ContactDeleteEventHandler(object sender, ContactDeleteEventArgs e);
    public delegate void ContactUpdateEventHandler(object sender, ContactUpdateEventArgs e);
    public delegate void DNChangeEventHandler(object sender, DNChangeEventArgs e);
    public delegate void DNRenameEventHandler(object sender, DNRenameEventArgs e);
    public delegate void DebugInfoEventHandler(object sender, DebugInfoEventArgs e);
    public delegate void DeviceChangedEventHandler(object sender, DeviceChangedEventArgs e);
    /// <summary>
    /// Hands handlers the routing rules directly as a list instead of wrapping them in an
    /// event-args class.
    /// </summary>
    public delegate void DownloadCompleteEventHandler(object sender, List<EnhancedCallRoutingRule> ruleList);
    /// <summary>
    /// Reports only that the download failed; no error code or message reaches the handler.
    /// </summary>
    public delegate void DownloadError(object sender);
    public delegate void EscalNotifProfileEventHandler(object sender, EscalNotifProfileEventArgs e);
    public delegate void GuidedConfTransferChangeEventHandler(object sender, GuidedConfTransferChangeEventArgs e);
    public delegate void HighLevelFeatureChangedEventHandler(object sender, HighLevelFeatureChangedEventArgs e);
}
