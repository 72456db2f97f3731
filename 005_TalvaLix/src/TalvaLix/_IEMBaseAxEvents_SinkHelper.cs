/*
 * Receives the callbacks of the _IEMBaseAxEvents interface and forwards each one to a matching
 * public delegate field. Every interface method follows one pattern: if its delegate field is
 * non-null, that delegate is called with the same arguments in the same order; otherwise the call
 * returns with no effect. The constructor is internal, so only code in this assembly creates the
 * helper, and that code assigns whichever delegates it wants to receive. String arguments arrive
 * as COM BSTRs and reach the delegates as .NET strings. No method returns a value or inspects the
 * arguments it passes on.
 */
using System.Runtime.InteropServices;
namespace TalvaLix
{
	/// <summary>
	/// FHidden marks the type as hidden in a type library. ClassInterfaceType.None stops COM
	/// interop from generating a class interface, so COM callers reach this object only through the
	/// _IEMBaseAxEvents interface it implements.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IEMBaseAxEvents_SinkHelper : _IEMBaseAxEvents
	{
		/// <summary>
		/// There is one delegate field per interface method, and each starts out null. A field left
		/// null means that event is silently dropped. If a combined delegate is stored, each
		/// handler runs in invocation order, and an exception from one handler stops the rest and
		/// propagates back out of the interface method.
		/// </summary>
		public _IEMBaseAxEvents_OnNetworkChangedEventHandler m_OnNetworkChangedDelegate;
		public _IEMBaseAxEvents_OnCallStateChangedEventHandler m_OnCallStateChangedDelegate;
		public _IEMBaseAxEvents_OnDTMFEventHandler m_OnDTMFDelegate;
		public _IEMBaseAxEvents_OnCallerIdEventHandler m_OnCallerIdDelegate;
		public _IEMBaseAxEvents_OnMessageEventHandler m_OnMessageDelegate;
		public _IEMBaseAxEvents_OnPresenceStateChangedEventHandler m_OnPresenceStateChangedDelegate;
		public _IEMBaseAxEvents_OnMessagesWaitingEventHandler m_OnMessagesWaitingDelegate;
		public _IEMBaseAxEvents_OnBalanceEventHandler m_OnBalanceDelegate;
		public _IEMBaseAxEvents_OnCanCallEventHandler m_OnCanCallDelegate;
		public _IEMBaseAxEvents_OnPhoneKeyEventHandler m_OnPhoneKeyDelegate;
		public _IEMBaseAxEvents_OnPhoneOffHookEventHandler m_OnPhoneOffHookDelegate;
		public _IEMBaseAxEvents_OnPhoneFunctionKeyEventHandler m_OnPhoneFunctionKeyDelegate;
		public _IEMBaseAxEvents_OnEndPlayEventHandler m_OnEndPlayDelegate;
		public _IEMBaseAxEvents_OnLevelMicroEventHandler m_OnLevelMicroDelegate;
		public _IEMBaseAxEvents_OnLevelSpeakersEventHandler m_OnLevelSpeakersDelegate;
		public _IEMBaseAxEvents_OnVisualMessageWaitingEventHandler m_OnVisualMessageWaitingDelegate;
		public _IEMBaseAxEvents_OnSilenceEventHandler m_OnSilenceDelegate;
		public _IEMBaseAxEvents_OnMicroMeterEventHandler m_OnMicroMeterDelegate;
		public _IEMBaseAxEvents_OnSpeakersMeterEventHandler m_OnSpeakersMeterDelegate;
		public _IEMBaseAxEvents_OnVideoSizeEventHandler m_OnVideoSizeDelegate;
		public _IEMBaseAxEvents_OnVideoPreviewSizeEventHandler m_OnVideoPreviewSizeDelegate;
		public _IEMBaseAxEvents_OnUpgradeEventHandler m_OnUpgradeDelegate;
		public _IEMBaseAxEvents_OnHookMessageEventHandler m_OnHookMessageDelegate;
		public _IEMBaseAxEvents_OnTraceCallbackEventHandler m_OnTraceCallbackDelegate;
		/// <summary>
		/// The constructor sets this to zero, and no method in this class reads or changes it
		/// afterwards.
		/// </summary>
		public int m_dwCookie;
		/// <summary>
		/// For example, a callback with connected = true and a delegate assigned runs that delegate
		/// with true. With the field null, the call does nothing and raises no error.
		/// </summary>
		public void OnNetworkChanged([In] bool connected)
		{
            if (this.m_OnNetworkChangedDelegate != null)
            {
                this.m_OnNetworkChangedDelegate(connected);
                return;
            }
		}

		/// <summary>
		/// The call number and state are passed through unchanged. Values of tCallStates are not
		/// checked, so an out-of-range value reaches the delegate as is.
		/// </summary>
		public void OnCallStateChanged([In] int call, tCallStates state)
		{
            if (this.m_OnCallStateChangedDelegate != null)
            {
                this.m_OnCallStateChangedDelegate(call,  state);
                return;
            }
		}

		/// <summary>
		/// The digit arrives as a BSTR string. No length or content check is made before the
		/// delegate sees it.
		/// </summary>
		public void OnDTMF([In] int call, [In, MarshalAs(UnmanagedType.BStr)] string digit)
		{
            if (this.m_OnDTMFDelegate != null)
            {
                this.m_OnDTMFDelegate(call, digit);
                return;
            }
		}

		/// <summary>
		/// The three strings are positional: name, number, then redirect. Reordering the delegate
		/// arguments would swap caller details with no compile error, because all three are
		/// strings.
		/// </summary>
		public void OnCallerId([In] int call, [In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.BStr)] string number, [In, MarshalAs(UnmanagedType.BStr)] string redirect)
		{
            if (this.m_OnCallerIdDelegate != null)
            {
                this.m_OnCallerIdDelegate(call, name,  number,  redirect);
                return;
            }
		}

		public void OnMessage([In, MarshalAs(UnmanagedType.BStr)] string peer, [In, MarshalAs(UnmanagedType.BStr)] string message)
		{
            if (this.m_OnMessageDelegate != null)
            {
                this.m_OnMessageDelegate(peer, message);
                return;
            }
		}

		/// <summary>
		/// This mirrors OnCallStateChanged but carries a user id and a tPresenceStates value in
		/// place of a call number and call state.
		/// </summary>
		public void OnPresenceStateChanged([In] int userId, tPresenceStates state)
		{
            if (this.m_OnPresenceStateChangedDelegate != null)
            {
                this.m_OnPresenceStateChangedDelegate(userId,  state);
                return;
            }
		}

		/// <summary>
		/// All five values are forwarded in the received order: type, count, urgentCount,
		/// createdCount, readCount. The four counts are ints, so swapping two of them would still
		/// compile.
		/// </summary>
		public void OnMessagesWaiting(tMessagesWaitingType type, [In] int count, [In] int urgentCount, [In] int createdCount, [In] int readCount)
		{
            if (this.m_OnMessagesWaitingDelegate != null)
            {
                this.m_OnMessagesWaitingDelegate(type,  count,  urgentCount,  createdCount,  readCount);
                return;
            }
		}

		/// <summary>
		/// The balance is handed on as a string exactly as received. Any numeric parsing is left to
		/// the delegate.
		/// </summary>
		public void OnBalance([In, MarshalAs(UnmanagedType.BStr)] string balance)
		{
            if (this.m_OnBalanceDelegate != null)
            {
                this.m_OnBalanceDelegate(balance);
                return;
            }
		}

		/// <summary>
		/// Both the error code and the answered flag are forwarded together. This method itself
		/// does not treat a nonzero error code any differently.
		/// </summary>
		public void OnCanCall([In] int errorCode, [In] bool answered)
		{
            if (this.m_OnCanCallDelegate != null)
            {
                this.m_OnCanCallDelegate(errorCode, answered);
                return;
            }
		}

		public void OnPhoneKey([In, MarshalAs(UnmanagedType.BStr)] string key)
		{
            if (this.m_OnPhoneKeyDelegate != null)
            {
                this.m_OnPhoneKeyDelegate(key);
                return;
            }
		}

		public void OnPhoneOffHook([In] int errorCode, [In] bool offHook)
		{
            if (this.m_OnPhoneOffHookDelegate != null)
            {
                this.m_OnPhoneOffHookDelegate(errorCode, offHook);
                return;
            }
		}

		/// <summary>
		/// Along with the tHandsetFunctionKey value, the raw keyCode and the current offHook flag
		/// are passed to the delegate.
		/// </summary>
		public void OnPhoneFunctionKey(tHandsetFunctionKey key, [In] int keyCode, [In] bool offHook)
		{
            if (this.m_OnPhoneFunctionKeyDelegate != null)
            {
                this.m_OnPhoneFunctionKeyDelegate(key,  keyCode, offHook);
                return;
            }
		}

		/// <summary>
		/// The single error code is passed on unchanged. OnLevelMicro, OnLevelSpeakers and
		/// OnSilence below follow the same one-argument form.
		/// </summary>
		public void OnEndPlay([In] int errorCode)
		{
            if (this.m_OnEndPlayDelegate != null)
            {
                this.m_OnEndPlayDelegate(errorCode);
                return;
            }
		}

		public void OnLevelMicro([In] int errorCode)
		{
            if (this.m_OnLevelMicroDelegate != null)
            {
                this.m_OnLevelMicroDelegate(errorCode);
                return;
            }
		}

		public void OnLevelSpeakers([In] int errorCode)
		{
            if (this.m_OnLevelSpeakersDelegate != null)
            {
                this.m_OnLevelSpeakersDelegate(errorCode);
                return;
            }
		}

		public void OnVisualMessageWaiting([In] int errorCode, [In] bool waiting)
		{
            if (this.m_OnVisualMessageWaitingDelegate != null)
            {
                this.m_OnVisualMessageWaitingDelegate(errorCode, waiting);
                return;
            }
		}

		public void OnSilence([In] int errorCode)
		{
            if (this.m_OnSilenceDelegate != null)
            {
                this.m_OnSilenceDelegate(errorCode);
                return;
            }
		}

		/// <summary>
		/// The meter value is forwarded without scaling or range checking. OnSpeakersMeter does the
		/// same for its own delegate.
		/// </summary>
		public void OnMicroMeter([In] int value)
		{
            if (this.m_OnMicroMeterDelegate != null)
            {
                this.m_OnMicroMeterDelegate(value);
                return;
            }
		}

		public void OnSpeakersMeter([In] int value)
		{
            if (this.m_OnSpeakersMeterDelegate != null)
            {
                this.m_OnSpeakersMeterDelegate(value);
                return;
            }
		}

		/// <summary>
		/// The call number, width and height are passed in that order. OnVideoPreviewSize has the
		/// identical shape but uses a separate delegate field.
		/// </summary>
		public void OnVideoSize([In] int call, [In] int videoWidth, [In] int videoHeight)
		{
            if (this.m_OnVideoSizeDelegate != null)
            {
                this.m_OnVideoSizeDelegate(call,  videoWidth,  videoHeight);
                return;
            }
		}

		public void OnVideoPreviewSize([In] int call, [In] int videoWidth, [In] int videoHeight)
		{
            if (this.m_OnVideoPreviewSizeDelegate != null)
            {
                this.m_OnVideoPreviewSizeDelegate(call,  videoWidth,  videoHeight);
                return;
            }
		}

		/// <summary>
		/// Two strings and a flag are forwarded: versionNumber, link and critical.
		/// </summary>
		public void OnUpgrade([In, MarshalAs(UnmanagedType.BStr)] string versionNumber, [In, MarshalAs(UnmanagedType.BStr)] string link, [In] bool critical)
		{
            if (this.m_OnUpgradeDelegate != null)
            {
                this.m_OnUpgradeDelegate(versionNumber,  link, critical);
                return;
            }
		}

		/// <summary>
		/// The bool named address and the data string are passed through exactly as received.
		/// </summary>
		public void OnHookMessage([In] bool address, [In, MarshalAs(UnmanagedType.BStr)] string data)
		{
            if (this.m_OnHookMessageDelegate != null)
            {
                this.m_OnHookMessageDelegate(address, data);
                return;
            }
		}

		/// <summary>
		/// This is the longest signature, with six arguments: type, fromIp, toIp, fromPort, toPort
		/// and data. The strings and ints alternate, so a mistaken reorder of same-typed neighbours
		/// such as fromPort and toPort would still compile.
		/// </summary>
		public void OnTraceCallback([In] int type, [In, MarshalAs(UnmanagedType.BStr)] string fromIp, [In, MarshalAs(UnmanagedType.BStr)] string toIp, [In] int fromPort, [In] int toPort, [In, MarshalAs(UnmanagedType.BStr)] string data)
		{
            if (this.m_OnTraceCallbackDelegate != null)
            {
                this.m_OnTraceCallbackDelegate(type, fromIp,  toIp, fromPort,  toPort, data);
                return;
            }
		}

		/// <summary>
		/// Each field is explicitly set to its default: zero for m_dwCookie and null for every
		/// delegate. The helper therefore forwards nothing until its creator assigns delegates
		/// after construction.
		/// </summary>
		internal _IEMBaseAxEvents_SinkHelper()
		{
            this.m_dwCookie = 0;
            this.m_OnNetworkChangedDelegate = null;
            this.m_OnCallStateChangedDelegate = null;
            this.m_OnDTMFDelegate = null;
            this.m_OnCallerIdDelegate = null;
            this.m_OnMessageDelegate = null;
            this.m_OnPresenceStateChangedDelegate = null;
            this.m_OnMessagesWaitingDelegate = null;
            this.m_OnBalanceDelegate = null;
            this.m_OnCanCallDelegate = null;
            this.m_OnPhoneKeyDelegate = null;
            this.m_OnPhoneOffHookDelegate = null;
            this.m_OnPhoneFunctionKeyDelegate = null;
            this.m_OnEndPlayDelegate = null;
            this.m_OnLevelMicroDelegate = null;
            this.m_OnLevelSpeakersDelegate = null;
            this.m_OnVisualMessageWaitingDelegate = null;
            this.m_OnSilenceDelegate = null;
            this.m_OnMicroMeterDelegate = null;
            this.m_OnSpeakersMeterDelegate = null;
            this.m_OnVideoSizeDelegate = null;
            this.m_OnVideoPreviewSizeDelegate = null;
            this.m_OnUpgradeDelegate = null;
            this.m_OnHookMessageDelegate = null;
            this.m_OnTraceCallbackDelegate = null;
		}
	}
}
