namespace TalvaLix
{
    using System.Runtime.InteropServices;

    // The events of the engine's outgoing interface _IEMBaseAxEvents, one per sink method.
    [ComVisible(false)]
    public interface _IEMBaseAxEvents_Event
    {
        event _IEMBaseAxEvents_OnNetworkChangedEventHandler OnNetworkChanged;
        event _IEMBaseAxEvents_OnCallStateChangedEventHandler OnCallStateChanged;
        event _IEMBaseAxEvents_OnDTMFEventHandler OnDTMF;
        event _IEMBaseAxEvents_OnCallerIdEventHandler OnCallerId;
        event _IEMBaseAxEvents_OnMessageEventHandler OnMessage;
        event _IEMBaseAxEvents_OnPresenceStateChangedEventHandler OnPresenceStateChanged;
        event _IEMBaseAxEvents_OnMessagesWaitingEventHandler OnMessagesWaiting;
        event _IEMBaseAxEvents_OnBalanceEventHandler OnBalance;
        event _IEMBaseAxEvents_OnCanCallEventHandler OnCanCall;
        event _IEMBaseAxEvents_OnPhoneKeyEventHandler OnPhoneKey;
        event _IEMBaseAxEvents_OnPhoneOffHookEventHandler OnPhoneOffHook;
        event _IEMBaseAxEvents_OnPhoneFunctionKeyEventHandler OnPhoneFunctionKey;
        event _IEMBaseAxEvents_OnEndPlayEventHandler OnEndPlay;
        event _IEMBaseAxEvents_OnLevelMicroEventHandler OnLevelMicro;
        event _IEMBaseAxEvents_OnLevelSpeakersEventHandler OnLevelSpeakers;
        event _IEMBaseAxEvents_OnVisualMessageWaitingEventHandler OnVisualMessageWaiting;
        event _IEMBaseAxEvents_OnSilenceEventHandler OnSilence;
        event _IEMBaseAxEvents_OnMicroMeterEventHandler OnMicroMeter;
        event _IEMBaseAxEvents_OnSpeakersMeterEventHandler OnSpeakersMeter;
        event _IEMBaseAxEvents_OnVideoSizeEventHandler OnVideoSize;
        event _IEMBaseAxEvents_OnVideoPreviewSizeEventHandler OnVideoPreviewSize;
        event _IEMBaseAxEvents_OnUpgradeEventHandler OnUpgrade;
        event _IEMBaseAxEvents_OnHookMessageEventHandler OnHookMessage;
        event _IEMBaseAxEvents_OnTraceCallbackEventHandler OnTraceCallback;
    }
}
