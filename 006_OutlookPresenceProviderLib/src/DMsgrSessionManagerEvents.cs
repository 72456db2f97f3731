namespace OutlookPresenceProviderLib
{
    using System.Runtime.InteropServices;

    // The session manager's outgoing interface, with the callbacks DMsgrSessionManagerEvents_SinkHelper
    // receives; the identifier is the one DMsgrSessionManagerEvents_EventProvider looks up.
    [ComImport, Guid("52AC8B62-8F88-46CA-902A-1F9106B0A9F4"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface DMsgrSessionManagerEvents
    {
        void OnInvitation([In, MarshalAs(UnmanagedType.IDispatch)] object pMsgrSession, [In, MarshalAs(UnmanagedType.BStr)] string bstrAppId, [In, Out] ref bool pfCancel);
        void OnAppRegistered([In, MarshalAs(UnmanagedType.BStr)] string bstrAppId);
        void OnAppUnRegistered([In, MarshalAs(UnmanagedType.BStr)] string bstrAppId);
        void OnLockChallenge([In] int lCookie, [In, MarshalAs(UnmanagedType.BStr)] string bstrChallenge);
        void OnLockResult([In] int lCookie, [In] bool fSucceed);
        void OnLockEnable([In] bool fEnable);
        void OnAppShutdown();
    }

    [ComVisible(false)]
    public delegate void DMsgrSessionManagerEvents_OnInvitationEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object pMsgrSession, [In, MarshalAs(UnmanagedType.BStr)] string bstrAppId, [In, Out] ref bool pfCancel);

    [ComVisible(false)]
    public delegate void DMsgrSessionManagerEvents_OnAppRegisteredEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrAppId);

    [ComVisible(false)]
    public delegate void DMsgrSessionManagerEvents_OnAppUnRegisteredEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrAppId);

    [ComVisible(false)]
    public delegate void DMsgrSessionManagerEvents_OnLockChallengeEventHandler([In] int lCookie, [In, MarshalAs(UnmanagedType.BStr)] string bstrChallenge);

    [ComVisible(false)]
    public delegate void DMsgrSessionManagerEvents_OnLockResultEventHandler([In] int lCookie, [In] bool fSucceed);

    [ComVisible(false)]
    public delegate void DMsgrSessionManagerEvents_OnLockEnableEventHandler([In] bool fEnable);

    [ComVisible(false)]
    public delegate void DMsgrSessionManagerEvents_OnAppShutdownEventHandler();
}
