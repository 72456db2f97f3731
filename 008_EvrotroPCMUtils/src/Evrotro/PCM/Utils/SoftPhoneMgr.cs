/*
 * Wraps a single EMMgcpClass softphone object behind a process-wide singleton that other threads
 * drive through a queue. The public methods only record a SoftPhoneActionEvent under lock(this)
 * and set m_oEvent; none of them touch the EMMgcpClass object directly. The helpers Initialize,
 * ReadConfig, WriteParams and DoDiagnostics take that object as an argument, apply startup or
 * pending settings to it, and copy what it reports into shared fields. Those fields are written
 * under lock(this) so the property getters see a consistent snapshot. Callers choose between a
 * full start and a config-only start, which decides whether a line and audio device are set up.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using TalvaLix;
using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{

    //
    // The SoftPhoneMgr is a singleton that provides a wrapper around
    // the softphone - EMMgcp.
    //
    public partial class SoftPhoneMgr : IDisposable
    {

        #region Events
        /// <summary>
        /// Each event is raised only through its matching On* method below, on whichever thread
        /// calls that method.
        /// </summary>
        public event SoftPhoneStartEventHandler SoftPhoneConfigReady;
        public event SoftPhoneStartEventHandler SoftPhoneStarted;
        public event EventHandler SoftPhoneStopped;
        public event StringEventHandler SoftPhoneInitFailure;
        public event SoftPhoneMuteEventHandler SoftPhoneMuteChanged;
        #endregion

        #region Creation / Destruction / Singleton Impl
        /// <summary>
        /// The one shared instance, created when the type is first used; there is no public
        /// constructor path here.
        /// </summary>
        public static SoftPhoneMgr Instance
        {
            get
            {
                return ms_instance;
            }
        }
        /// <summary>
        /// A static field initializer runs once during type initialization, so no locking is needed
        /// to create the singleton.
        /// </summary>
        static SoftPhoneMgr ms_instance = new SoftPhoneMgr();
        #endregion

        #region State
        /// <summary>
        /// The softphone worker thread; null when none has been started, or after StopSoftPhone or
        /// a failed start has cleared it.
        /// </summary>
        Thread m_oThread;
        string m_sConfigSwitches;
        bool m_bUse5004;
        int m_nTOS;
        int m_nDTMFPayloadType;
        /// <summary>
        /// Chosen at each start; when true, no line or audio device is opened and most action
        /// requests are refused.
        /// </summary>
        bool m_bConfigOnly;
        /// <summary>
        /// Holds the value last set through InUse; only the setter changes it, and only outside
        /// config-only mode.
        /// </summary>
        bool m_bInUse;
        bool m_bMuted;
        /// <summary>
        /// The pending configuration write, built by SetConfigParams and consumed and cleared by
        /// WriteParams; only the latest request is kept.
        /// </summary>
        ConfigParams m_oCfgParamsWrite;
        /// <summary>
        /// The cached configuration as last read back from the softphone by Initialize or
        /// ReadConfig; the getters of the public properties read from here.
        /// </summary>
        ConfigParams m_oCfgParams = new ConfigParams();
        #endregion

        #region Event Queue Info
        /// <summary>
        /// Pairs a queued action with its optional payload: a QueryDiagnosticInfo delegate for
        /// QueryDiagnostics, a digit string for SendDigits, a boxed bool for EnableTracing, and
        /// nothing for the other actions.
        /// </summary>
        class SoftPhoneActionEvent
        {
            SoftPhoneMgr.SoftPhoneAction m_eAction;
            object m_oParams;

            internal SoftPhoneActionEvent(SoftPhoneAction eAction)
            {
                m_eAction = eAction;
            }

            internal SoftPhoneActionEvent(SoftPhoneAction eAction, object oParams)
            {
                m_eAction = eAction;
                m_oParams = oParams;
            }

            internal SoftPhoneAction Action
            {
                get
                {
                    return m_eAction;
                }
            }

            internal object Params
            {
                get
                {
                    return m_oParams;
                }
            }
        }
        /// <summary>
        /// Pending actions in FIFO order. Queue&lt;T&gt; is not thread-safe, so every Enqueue call
        /// in this class is made while holding lock(this).
        /// </summary>
        Queue<SoftPhoneActionEvent> m_qEvents = new Queue<SoftPhoneActionEvent>();
        /// <summary>
        /// Set after each enqueue as a wake-up signal. It is auto-reset, so several enqueues before
        /// a wait collapse into one signal; all queued items are still in m_qEvents.
        /// </summary>
        AutoResetEvent m_oEvent = new AutoResetEvent(false);
        /// <summary>
        /// RefreshAdapters blocks on this handle for up to 2000 ms after queuing its request.
        /// </summary>
        AutoResetEvent m_oEventAdapters = new AutoResetEvent(false);
        /// <summary>
        /// Adapter name lists, filled in index order by Initialize and ReadConfig, so a name's
        /// position is the adapter number passed to SetConfigParams.
        /// </summary>
        List<string> m_listNetworkAdapterNames = new List<string>();
        List<string> m_listAudioAdapterRecordingNames = new List<string>();
        List<string> m_listAudioAdapterPlaybackNames = new List<string>();
        string m_sNetworkAdapterExternalAddress = String.Empty;
        /// <summary>
        /// The kinds of request the public interface can queue; each value is created by exactly
        /// one public member below.
        /// </summary>
        enum SoftPhoneAction
        {
            Mute,
            Unmute,
            Terminate,
            WriteCfgParams,
            UpdateCallCount,
            SendDigits,
            QueryDiagnostics,
            EnableTracing,
            RefreshAdapters
        }
        #endregion

        #region Soft Phone Parameters
        /// <summary>
        /// Receives the multi-line text that DoDiagnostics builds.
        /// </summary>
        public delegate void QueryDiagnosticInfo(string strInfo);

        /// <summary>
        /// Immutable settings passed to Start*. A TOS of Int32.MinValue means "leave the
        /// softphone's TOS unchanged", and the media port range is applied only when MinMediaPort
        /// &gt; 0 and MaxMediaPort &gt; MinMediaPort.
        /// </summary>
        public class StartupParams
        {
            string m_sConfigSwitches;
            bool m_bUse5004;
            int m_nTOS;
            int m_nDTMFPayloadType;
            int m_nMinMediaPort;
            int m_nMaxMediaPort;

            public StartupParams(
                string sConfigSwitches, 
                bool bUse5004, 
                int nTOS, 
                int nDTMFPayloadType,
                int nMinMediaPort,
                int nMaxMediaPort)
            {
                m_sConfigSwitches = sConfigSwitches;
                m_bUse5004 = bUse5004;
                m_nTOS = nTOS;
                m_nDTMFPayloadType = nDTMFPayloadType;
                m_nMinMediaPort = nMinMediaPort;
                m_nMaxMediaPort = nMaxMediaPort;
            }

            public string ConfigSwitches
            {
                get
                {
                    return m_sConfigSwitches;
                }
            }

            public bool Use5004
            {
                get
                {
                    return m_bUse5004;
                }
            }

            public int DTMFPayloadType
            {
                get
                {
                    return m_nDTMFPayloadType;
                }
            }

            public int TOS
            {
                get
                {
                    return m_nTOS;
                }
            }

            public int MinMediaPort
            {
                get
                {
                    return m_nMinMediaPort;
                }
            }

            public int MaxMediaPort
            {
                get
                {
                    return m_nMaxMediaPort;
                }
            }
        }

        /// <summary>
        /// A plain record of adapter, device and endpoint settings, used both for the cached
        /// read-back (m_oCfgParams) and for a pending write (m_oCfgParamsWrite). m_fOnComplete is
        /// used only in the write copy.
        /// </summary>
        class ConfigParams
        {
            internal string m_strMGCPEndPointName;
            internal TalvaLix.tAudioDeviceType m_eAudioDeviceType;
            internal bool m_bAudioUseOnlySelected;
            internal EventHandler m_fOnComplete;
            /// <summary>
            /// -1 is the default and is also what Initialize and ReadConfig reset the audio
            /// adapters to before reading, so -1 remains when a read throws.
            /// </summary>
            internal Int32 m_nNetworkAdapter = -1;
            internal Int32 m_nAudioAdapterRecording = -1;
            internal Int32 m_nAudioAdapterPlayback = -1;
        }
        #endregion

        #region OnSoftPhoneEvents

        /// <summary>
        /// Each On* method invokes its event synchronously on the current thread, and only when at
        /// least one handler is attached.
        /// </summary>
        protected virtual void OnSoftPhoneStarted(SoftPhoneStartEventArgs e)
        {
            if (SoftPhoneStarted != null)
            {
                SoftPhoneStarted(this, e);
            }
        }

        protected virtual void OnSoftPhoneInitFailure(StringEventArgs e)
        {
            if (SoftPhoneInitFailure != null)
            {
                SoftPhoneInitFailure(this, e);
            }
        }

        protected virtual void OnSoftPhoneStopped(EventArgs e)
        {
            if (SoftPhoneStopped != null)
            {
                SoftPhoneStopped(this, e);
            }
        }

        protected virtual void OnSoftPhoneConfigReady(SoftPhoneStartEventArgs e)
        {
            if (SoftPhoneConfigReady != null)
            {
                SoftPhoneConfigReady(this, e);
            }
        }

        protected virtual void OnSoftPhoneMuteChanged(SoftPhoneMuteEventArgs e)
        {
            if (SoftPhoneMuteChanged != null)
            {
                SoftPhoneMuteChanged(this, e);
            }
        }
        #endregion

        #region Implementation Details
        /// <summary>
        /// Does not lock by itself; callers must already hold lock(this) because m_qEvents is not
        /// thread-safe.
        /// </summary>
        void Enqueue(SoftPhoneAction eAction)
        {
            m_qEvents.Enqueue(new SoftPhoneActionEvent(eAction));
        }

        void Enqueue(SoftPhoneAction eAction, object sParams)
        {
            m_qEvents.Enqueue(new SoftPhoneActionEvent(eAction, sParams));
        }
        #endregion

        #region Public Interface
        /// <summary>
        /// Accepted whenever a worker thread reference exists, even in config-only mode; the
        /// callback is queued with the request and receives the report from DoDiagnostics. Returns
        /// false without a thread.
        /// </summary>
        public bool QueryDiagInfo(QueryDiagnosticInfo cb)
        {
            bool bResult = false;
            lock(this)
            {
                if (m_oThread != null)
                {
                    Enqueue(SoftPhoneAction.QueryDiagnostics, cb);
                    m_oEvent.Set();
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Refused (returns false) in config-only mode or after Dispose has closed m_oEvent;
        /// otherwise the digit string is queued as the payload.
        /// </summary>
        public bool SendDigits(string sDigits)
        {
            bool bResult = false;
            lock (this)
            {
                if (m_bConfigOnly == false
                    && m_oEvent != null)
                {
                    Enqueue(SoftPhoneAction.SendDigits, sDigits);
                    m_oEvent.Set();
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Returns true only if a live thread was signalled to terminate. It does not wait for the
        /// thread to exit.
        /// </summary>
        public bool StopSoftPhone()
        {
            bool bResult = false;
            Thread oThread = null;
            lock (this)
            {
                // The field is cleared before the Terminate request is queued, so Running reads
                // false at once and a later StartSoftPhone may create a new thread while the old
                // one is still finishing.
                oThread = m_oThread;
                m_oThread = null;
                if (m_oEvent != null
                    && oThread != null
                    && oThread.IsAlive)
                {
                    Enqueue(SoftPhoneAction.Terminate);
                    m_oEvent.Set();
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// The flag travels boxed in the event's Params; refused in config-only mode or after
        /// Dispose.
        /// </summary>
        public bool EnableTracing(bool bEnable)
        {
            bool bResult = false;
            lock (this)
            {
                if (m_bConfigOnly == false
                    && m_oEvent != null)
                {
                    Enqueue(SoftPhoneAction.EnableTracing, bEnable);
                    m_oEvent.Set();
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Set by Initialize or ReadConfig when reading the audio adapters throws. It is volatile
        /// so a read on another thread sees the latest write without taking the lock.
        /// </summary>
        volatile bool m_bAudioDeviceException = false;

        /// <summary>
        /// Queues a refresh when allowed, then waits on m_oEventAdapters. The wait happens outside
        /// the lock so other callers are not blocked meanwhile.
        /// </summary>
        public bool RefreshAdapters()
        {
            bool bResult = false;
            lock (this)
            {
                if (m_bConfigOnly == false
                    && m_oEvent != null)
                {
                    Enqueue(SoftPhoneAction.RefreshAdapters);
                    m_oEvent.Set();
                    bResult = true;
                }
            }
            // Gives up after 2000 ms whether or not a refresh was queued; the return value reports
            // only whether the request was queued.
            m_oEventAdapters.WaitOne(2000, false);
            return bResult;
        }

        /// <summary>
        /// Starts a worker only when none is alive, and returns false if one is already running;
        /// the StartupParams object is handed to SoftPhoneThread as its start argument.
        /// </summary>
        bool StartSoftPhone(StartupParams sp, bool bConfigOnly)
        {
            bool bResult = false;
            lock (this)
            {
                // A thread that has already ended is forgotten here, so a dead reference does not
                // block a restart.
                if (m_oThread != null
                    && m_oThread.IsAlive == false)
                {
                    m_oThread = null;
                }
                if (m_oThread == null)
                {
                    m_bConfigOnly = bConfigOnly;
                    m_oThread = new Thread(SoftPhoneThread);
                    // honor current culture settings of control thread for translation to threads that buld string resources to be
                    // displayed on error
                    m_oThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    // As a background thread, it does not keep the process alive at shutdown.
                    m_oThread.IsBackground = true;
                    // TrySetApartmentState must be called before Start; if it fails, the thread is
                    // never started and the reference is dropped so a later call can try again.
                    if (m_oThread.TrySetApartmentState(ApartmentState.MTA))
                    {
                        m_oThread.Name = "SoftPhone";
                        m_oThread.Start(sp);
                        bResult = true;
                    }
                    else
                    {
                        m_oThread = null;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Full start: Initialize opens the last line and its audio device.
        /// </summary>
        public bool StartSoftPhone(StartupParams sp)
        {
            return StartSoftPhone(sp, false);
        }

        /// <summary>
        /// Config-only start: no line or audio is opened, and most requests (SendDigits, Muted,
        /// InUse, EnableTracing, RefreshAdapters) are refused while this mode is active.
        /// </summary>
        public bool StartSoftPhoneConfigOnly(StartupParams sp)
        {
            return StartSoftPhone(sp, true);
        }

        /// <summary>
        /// The getter returns m_bMuted under the lock. The setter only queues Mute or Unmute and
        /// does not change m_bMuted itself, so the getter keeps its old value until that field is
        /// updated.
        /// </summary>
        public bool Muted
        {
            get
            {
                bool bResult = false;
                lock (this)
                {
                    bResult = m_bMuted;
                }
                return bResult;
            }
            // Ignored silently in config-only mode or after Dispose.
            set
            {
                lock (this)
                {
                    if (m_bConfigOnly == false
                        && m_oEvent != null)
                    {
                        Enqueue((value == true ? SoftPhoneAction.Mute : SoftPhoneAction.Unmute));
                        m_oEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Stores the new value and queues UpdateCallCount only when it actually changes; setting
        /// true twice queues a single update. In config-only mode the value is not even stored.
        /// </summary>
        public bool InUse
        {
            get
            {
                bool bResult = false;
                lock (this)
                {
                    bResult = m_bInUse;
                }
                return bResult;
            }
            set
            {
                lock (this)
                {
                    if (m_bConfigOnly == false
                        && m_bInUse != value)
                    {
                        m_bInUse = value;
                        if (m_oEvent != null)
                        {
                            Enqueue(SoftPhoneAction.UpdateCallCount);
                            m_oEvent.Set();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the cached value, which is null until Initialize or ReadConfig has filled
        /// m_oCfgParams.
        /// </summary>
        public string MGCPEndPointName
        {
            get
            {
                string sEndPointName;
                lock (this)
                {
                    sEndPointName = m_oCfgParams.m_strMGCPEndPointName;
                }
                return sEndPointName;
            }
        }

        /// <summary>
        /// True only while a worker reference exists and that thread is alive.
        /// </summary>
        public bool Running
        {
            get
            {
                bool bRunning = false;
                lock (this)
                {
                    bRunning = (m_oThread != null && m_oThread.IsAlive);
                }
                return bRunning;
            }
        }

        public bool ConfigOnly
        {
            get
            {
                bool bConfigOnly = false;
                lock (this)
                {
                    bConfigOnly = m_bConfigOnly;
                }
                return bConfigOnly;
            }
        }

        /// <summary>
        /// Records a pending configuration write and queues WriteCfgParams. If no worker is
        /// running, a config-only worker is started first so the write has a thread to act on.
        /// </summary>
        public void SetConfigParams(
            Int32 nAudioAdapterRecording,
            Int32 nAudioAdapterPlayback,
            Int32 nNetworkAdapter,
            bool bAudioUseOnlySelected,
            TalvaLix.tAudioDeviceType eAudioDeviceType,
            string sMGCPEndPointName,
            StartupParams sp,
            EventHandler fOnComplete)
        {
            lock (this)
            {
                if (m_oEvent != null)
                {
                    // Running takes lock(this) again; Monitor locks are re-entrant, so this nested
                    // call on the same thread does not deadlock.
                    if (Running == false)
                    {
                        StartSoftPhoneConfigOnly(sp);
                    }
                    // Replaces any earlier pending write that has not been consumed yet. Extra
                    // WriteCfgParams entries then find m_oCfgParamsWrite null in WriteParams and
                    // do nothing.
                    m_oCfgParamsWrite = new ConfigParams();
                    m_oCfgParamsWrite.m_bAudioUseOnlySelected = bAudioUseOnlySelected;
                    m_oCfgParamsWrite.m_eAudioDeviceType = eAudioDeviceType;
                    m_oCfgParamsWrite.m_nAudioAdapterPlayback = nAudioAdapterPlayback;
                    m_oCfgParamsWrite.m_nAudioAdapterRecording = nAudioAdapterRecording;
                    m_oCfgParamsWrite.m_nNetworkAdapter = nNetworkAdapter;
                    m_oCfgParamsWrite.m_strMGCPEndPointName = sMGCPEndPointName;
                    m_oCfgParamsWrite.m_fOnComplete = fOnComplete;
                    Enqueue(SoftPhoneAction.WriteCfgParams);
                    m_oEvent.Set();
                }
            }
        }

        /// <summary>
        /// The adapter getters return cached indexes into the matching name arrays, or -1 when
        /// nothing was read or the read failed.
        /// </summary>
        public Int32 AudioAdapterRecording
        {
            get
            {
                Int32 nAdapter = -1;
                lock (this)
                {
                    nAdapter = m_oCfgParams.m_nAudioAdapterRecording;
                }
                return nAdapter;
            }
        }

        /// <summary>
        /// Each name getter returns a copy made under the lock, so callers can iterate it while the
        /// list is rebuilt.
        /// </summary>
        public string[] AudioAdapterRecordingNames
        {
            get
            {
                string[] asAdapters;
                lock (this)
                {
                    asAdapters = m_listAudioAdapterRecordingNames.ToArray();
                }
                return asAdapters;
            }
        }

        public Int32 AudioAdapterPlayback
        {
            get
            {
                Int32 nAdapter = -1;
                lock (this)
                {
                    nAdapter = m_oCfgParams.m_nAudioAdapterPlayback;
                }
                return nAdapter;
            }
        }

        public string[] AudioAdapterPlaybackNames
        {
            get
            {
                string[] asAdapters;
                lock (this)
                {
                    asAdapters = m_listAudioAdapterPlaybackNames.ToArray();
                }
                return asAdapters;
            }
        }

        public bool AudioUseOnlySelected
        {
            get
            {
                bool bAudioUseOnlySelected;
                lock (this)
                {
                    bAudioUseOnlySelected = m_oCfgParams.m_bAudioUseOnlySelected;
                }
                return bAudioUseOnlySelected;
            }
        }

        public Int32 NetworkAdapter
        {
            get
            {
                Int32 nAdapter = -1;
                lock (this)
                {
                    nAdapter = m_oCfgParams.m_nNetworkAdapter;
                }
                return nAdapter;
            }
        }

        public string[] NetworkAdapterNames
        {
            get
            {
                string[] asAdapters;
                lock (this)
                {
                    asAdapters = m_listNetworkAdapterNames.ToArray();
                }
                return asAdapters;
            }
        }

        public TalvaLix.tAudioDeviceType AudioDeviceType
        {
            get
            {
                TalvaLix.tAudioDeviceType eAudioDeviceType;
                lock (this)
                {
                    eAudioDeviceType = m_oCfgParams.m_eAudioDeviceType;
                }
                return eAudioDeviceType;
            }
        }

        /// <summary>
        /// Read without the lock; it holds the address copied by the last Initialize or ReadConfig.
        /// </summary>
        public string NetworkAdapterExternalAddress
        {
            get
            {
                return m_sNetworkAdapterExternalAddress;
            }
        }

        #region Diagnostic Informations
        /// <summary>
        /// These diagnostic getters read unlocked fields copied from the softphone by Initialize or
        /// ReadConfig; before either runs they hold the type defaults.
        /// </summary>
        public string ConfigSwitches
        {
            get
            {
                return m_sConfigSwitches;
            }
        }

        public int TOS
        {
            get
            {
                return m_nTOS;
            }
        }

        public bool UsePort5004
        {
            get
            {
                return m_bUse5004;
            }
        }

        public int DTMFPayloadType
        {
            get
            {
                return m_nDTMFPayloadType;
            }
        }
        #endregion
        #endregion

        #region Utilities
        /// <summary>
        /// Applies the startup settings, initializes the softphone, then caches its resulting
        /// configuration and adapter lists. Returns the index of the line it enabled audio on, or
        /// -1 in config-only mode.
        /// </summary>
        int Initialize(EMMgcpClass oSoftPhone, bool bConfigOnly, StartupParams sp)
        {
            int nLine = -1;
            oSoftPhone.RTPRFC2833Mode = tRFC2833Mode.RFC2833MODE_NORMAL;
            oSoftPhone.Language = tLanguage.LANGUAGE_ENGLISH;
            oSoftPhone.MGCPCallAgent = sp.ConfigSwitches;
            oSoftPhone.RTPPortSharing = sp.Use5004;
            oSoftPhone.RTPRFC2833PayloadType = sp.DTMFPayloadType;
            // Int32.MinValue is the "not set" marker for TOS; any other value, including 0, is
            // applied.
            if (sp.TOS != Int32.MinValue)
            {
                oSoftPhone.RTPTOS = sp.TOS;
            }
            // Example: 20000 and 20100 are applied; 0 and 100 are skipped because the minimum is
            // not positive; 5000 and 5000 are skipped because the maximum must be strictly
            // greater.
            if (sp.MinMediaPort > 0
                && sp.MaxMediaPort > sp.MinMediaPort)
            {
                oSoftPhone.RTPPortRangeSet(sp.MinMediaPort, sp.MaxMediaPort);
            }
            // -2 is the value ReadConfig stores when the adapter read failed; it is turned into -1
            // before initializing.
            if (oSoftPhone.NetworkAdapter == -2)
            {
                oSoftPhone.NetworkAdapter = -1;
            }
            oSoftPhone.Initialize(16);
            if (bConfigOnly == false)
            {
                // The last line is used: with 16 lines reported, nLine is 15.
                nLine = oSoftPhone.GetNumLines() - 1;
                oSoftPhone.set_UseAudioDevice(nLine, true);
            }
            // Everything copied into shared fields happens inside one lock, so getters on other
            // threads never see a mix of old and new values.
            lock (this)
            {
                // Reset first so that a failure in the try block below leaves -1 rather than stale
                // indexes.
                m_oCfgParams.m_nAudioAdapterRecording = -1;
                m_oCfgParams.m_nAudioAdapterPlayback = -1;
                m_oCfgParams.m_strMGCPEndPointName = oSoftPhone.MGCPEndPointName;
                m_oCfgParams.m_eAudioDeviceType = oSoftPhone.AudioDeviceType;
                m_oCfgParams.m_nNetworkAdapter = oSoftPhone.NetworkAdapter;
                m_oCfgParams.m_bAudioUseOnlySelected = oSoftPhone.AudioUseOnlySelected;
                // Reading the audio adapters can throw. The failure is traced with the softphone's
                // error code and text and flagged in m_bAudioDeviceException, and initialization
                // carries on.
                try
                {
                    m_oCfgParams.m_nAudioAdapterRecording = oSoftPhone.AudioAdapterRecording;
                    m_oCfgParams.m_nAudioAdapterPlayback = oSoftPhone.AudioAdapterPlayback;
                }
                catch (Exception e)
                {
                    tErrors error = oSoftPhone.Error;
                    string sErrorMessage = oSoftPhone.ErrorString;
                    ShoreTrace.TraceLn("[SoftPhone] Init failed: audio issues: " + e.Message + " error: " + error +" error string: " + sErrorMessage);
                    m_bAudioDeviceException = true;
                }
                // Each list is cleared and rebuilt from index 0 up to the reported count, so a
                // count of 0 leaves it empty.
                m_listAudioAdapterPlaybackNames.Clear();
                Int32 nAdapters = oSoftPhone.AudioAdapterPlaybackCount;
                for (int ix = 0; ix < nAdapters; ix++)
                {
                    m_listAudioAdapterPlaybackNames.Add(oSoftPhone.get_AudioAdapterPlaybackName(ix));
                }
                m_listAudioAdapterRecordingNames.Clear();
                nAdapters = oSoftPhone.AudioAdapterRecordingCount;
                for (int ix = 0; ix < nAdapters; ix++)
                {
                    m_listAudioAdapterRecordingNames.Add(oSoftPhone.get_AudioAdapterRecordingName(ix));
                }
                m_listNetworkAdapterNames.Clear();
                nAdapters = oSoftPhone.NetworkAdapterCount;
                for (int ix = 0; ix < nAdapters; ix++)
                {
                    m_listNetworkAdapterNames.Add(oSoftPhone.get_NetworkAdapterName(ix));
                }
                m_sNetworkAdapterExternalAddress = oSoftPhone.NetworkAdapterExternalAddress;
                m_sConfigSwitches = oSoftPhone.MGCPCallAgent;
                m_nTOS = oSoftPhone.RTPTOS;
                m_bUse5004 = oSoftPhone.RTPPortSharing;
                m_nDTMFPayloadType = oSoftPhone.RTPRFC2833PayloadType;

                // The dial tone is replaced only when NoDialtone.wav exists in the client install
                // directory; otherwise the softphone keeps its own tone.
                string noDialTonePath = RegistryData.ClientInstallDir + "NoDialtone.wav";
                if (System.IO.File.Exists(noDialTonePath))
                {
                   oSoftPhone.SetAudioFile(tAudioFileType.AUDIOFILE_DIALTONE, RegistryData.ClientInstallDir + "NoDialtone.wav");
                }
            }
            return nLine;
        }

        /// <summary>
        /// Used in config-only mode. Unlike Initialize, it sets only language, call agent and TOS
        /// and never calls Initialize on the softphone; it then caches the same configuration and
        /// adapter lists.
        /// </summary>
        void ReadConfig(EMMgcpClass oSoftPhone, StartupParams sp)
        {
            oSoftPhone.Language = tLanguage.LANGUAGE_ENGLISH;
            oSoftPhone.MGCPCallAgent = sp.ConfigSwitches;
            if (sp.TOS != Int32.MinValue)
            {
                oSoftPhone.RTPTOS = sp.TOS;
            }
            lock (this)
            {
                m_oCfgParams.m_nAudioAdapterRecording = -1;
                m_oCfgParams.m_nAudioAdapterPlayback = -1;
                m_oCfgParams.m_strMGCPEndPointName = oSoftPhone.MGCPEndPointName;
                m_oCfgParams.m_eAudioDeviceType = oSoftPhone.AudioDeviceType;
                // Reading the network adapter can throw here. The cached value then becomes -2,
                // which Initialize later maps back to -1.
                try
                {
                    m_oCfgParams.m_nNetworkAdapter = oSoftPhone.NetworkAdapter;
                }
                catch (Exception)
                {
                    ShoreTrace.TraceLn("Exception while getting softphone current network adapter setting. This could be due to network adapter is disabled");
                    // set Network adapter to disabled if exception.
                    m_oCfgParams.m_nNetworkAdapter = -2; 
                }
                m_oCfgParams.m_bAudioUseOnlySelected = oSoftPhone.AudioUseOnlySelected;
                try
                {
                    m_oCfgParams.m_nAudioAdapterRecording = oSoftPhone.AudioAdapterRecording;
                    m_oCfgParams.m_nAudioAdapterPlayback = oSoftPhone.AudioAdapterPlayback;
                }
                catch (Exception e)
                {
                    tErrors error = oSoftPhone.Error;
                    string sErrorMessage = oSoftPhone.ErrorString;
                    ShoreTrace.TraceLn("[SoftPhone] Init failed: audio issues: " + e.Message + " error: " + error + " error string: " + sErrorMessage);
                    m_bAudioDeviceException = true;
                }
                m_listAudioAdapterPlaybackNames.Clear();
                Int32 nAdapters = oSoftPhone.AudioAdapterPlaybackCount;
                for (int ix = 0; ix < nAdapters; ix++)
                {
                    m_listAudioAdapterPlaybackNames.Add(oSoftPhone.get_AudioAdapterPlaybackName(ix));
                }
                m_listAudioAdapterRecordingNames.Clear();
                nAdapters = oSoftPhone.AudioAdapterRecordingCount;
                for (int ix = 0; ix < nAdapters; ix++)
                {
                    m_listAudioAdapterRecordingNames.Add(oSoftPhone.get_AudioAdapterRecordingName(ix));
                }
                m_listNetworkAdapterNames.Clear();
                nAdapters = oSoftPhone.NetworkAdapterCount;
                for (int ix = 0; ix < nAdapters; ix++)
                {
                    m_listNetworkAdapterNames.Add(oSoftPhone.get_NetworkAdapterName(ix));
                }
                m_sNetworkAdapterExternalAddress = oSoftPhone.NetworkAdapterExternalAddress;
                m_sConfigSwitches = oSoftPhone.MGCPCallAgent;
                m_nTOS = oSoftPhone.RTPTOS;
                m_bUse5004 = oSoftPhone.RTPPortSharing;
                m_nDTMFPayloadType = oSoftPhone.RTPRFC2833PayloadType;
            }
        }

        /// <summary>
        /// Receives the softphone's trace messages. Levels 0 to 4 map to Error, Warning, Info,
        /// Function and Assertion, and each is written only if its flag is set in
        /// ShoreTrace.SoftPhoneDebugFlags.
        /// </summary>
        void OnTraceCallback(int lTickCount,
                                         string szModuleName,
                                         string szCategoryName,
                                         int lThreadId,
                                         int lLevel,
                                         string szDebugString)
        {
            bool bTrace = false;
            string category;

            switch (lLevel)
            {
                case 0:
                    category = "Error";
                    bTrace = ShoreTrace.SoftPhoneDebugFlags.HasFlag(ShoreTrace.SoftPhoneFlags.SoftPhoneDbgFlagError);
                    break;

                case 1:
                    category = "Warning";
                    bTrace = ShoreTrace.SoftPhoneDebugFlags.HasFlag(ShoreTrace.SoftPhoneFlags.SoftPhoneDbgFlagWarning);
                    break;

                case 2:
                    category = "Info";
                    bTrace = ShoreTrace.SoftPhoneDebugFlags.HasFlag(ShoreTrace.SoftPhoneFlags.SoftPhoneDbgFlagInfo);
                    break;

                case 3:
                    category = "Function";
                    bTrace = ShoreTrace.SoftPhoneDebugFlags.HasFlag(ShoreTrace.SoftPhoneFlags.SoftPhoneDbgFlagFunction);
                    break;

                case 4:
                    category = "Assertion";
                    bTrace = ShoreTrace.SoftPhoneDebugFlags.HasFlag(ShoreTrace.SoftPhoneFlags.SoftPhoneDbgFlagAssert);
                    break;

                // Unknown levels get the Undefined label but bTrace stays false, so they are never
                // written.
                default:
                    category = "Undefined";
                    break;
            }

            // Example: level 2 with the Info flag set writes "[SoftPhoneEyeP] Info:" followed by
            // module, category and thread id, then " - " and the message.
            if (bTrace)
            {
                ShoreTrace.TraceLn(string.Format("[SoftPhoneEyeP] {0}:{1}:{2}:{3} - {4}",
                    category,
                    szModuleName,
                    szCategoryName,
                    lThreadId,
                    szDebugString));
            }
        }

        /// <summary>
        /// Builds a text report and passes it to cb synchronously; a null cb means nothing is
        /// built.
        /// </summary>
        void DoDiagnostics(EMMgcpClass oSoftPhone, QueryDiagnosticInfo cb)
        {
            if (cb != null)
            {
                StringBuilder sb = new StringBuilder();

                // The first three lines use values cached by Initialize or ReadConfig; the rest
                // are read live from the softphone.
                sb.Append("Config Switches: " + ConfigSwitches);
                sb.Append("\r\nToS Header: " + TOS);
                sb.Append("\r\nClient Address: " + NetworkAdapterExternalAddress);
                sb.Append("\r\nSoftPhone Version: ");
                // Each section has its own try block, so one failing property does not lose the
                // rest of the report.
                try
                { 
                    sb.Append(oSoftPhone.Version + "\r\n");
                }
                catch
                {
                    sb.Append("Not loaded\r\n");
                }

                try
                {
                    sb.Append("Call State:" + oSoftPhone.get_CallState(0) + "\r\n");
                }
                catch
                {
                    sb.Append("Call State: Not available\r\n");
                }
                // If a property in this block throws, the lines already appended stay and the
                // remaining lines of this block are skipped.
                try
                {
                    sb.Append("\r\nMGCP Call Agent: " + oSoftPhone.MGCPActiveAgent);
                    sb.Append("\r\nMGCP End Point Name: " + oSoftPhone.MGCPEndPointName);
                    sb.Append("\r\nMGCP Gateway Name: " + oSoftPhone.MGCPGatewayName);
                    sb.Append("\r\nMGCP Port: " + oSoftPhone.MGCPPort);
                    sb.Append("\r\nRTP TOS: " + oSoftPhone.RTPTOS);
                    int nMin, nMax;
                    oSoftPhone.RTPPortRangeGet(out nMin, out nMax);
                    sb.Append("\r\nRTP Port Range: " + nMin + " - " + nMax);
                    sb.Append("\r\nHandset Name: " + oSoftPhone.HandsetName);
                    sb.Append("\r\nHandset Helper: " + oSoftPhone.HandsetClarisysHelper);
                    sb.Append("\r\nLanguage: " + oSoftPhone.Language);
                    sb.Append("\r\nRTP Use Port 5004: " + oSoftPhone.RTPPortSharing);
                    sb.Append("\r\nRTP RFC2833 Mode: " + oSoftPhone.RTPRFC2833Mode);
                    sb.Append("\r\nAudio Use AEC: " + oSoftPhone.AudioUseAEC);
                    sb.Append("\r\nAudio Use AGC: " + oSoftPhone.AudioUseAGC);
                    sb.Append("\r\nRTP RFC2833 Payload Type: " + oSoftPhone.RTPRFC2833PayloadType);
                }
                catch
                {
                    
                }

                try
                {
                    sb.Append("\r\nLast Error: " + oSoftPhone.Error);
                    sb.Append("\r\nError String: " + oSoftPhone.ErrorString);
                }
                catch
                {
                }

                // The callback runs on the thread calling DoDiagnostics, not on the thread that
                // queued the request.
                cb(sb.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Applies the pending write, if any. A full-mode softphone is torn down, reconfigured and
        /// re-initialized; a config-only one is reconfigured and read back, and the caller's
        /// bRunning is cleared.
        /// </summary>
        void WriteParams(EMMgcpClass oSoftPhone, StartupParams sp, ref bool bRunning)
        {
            if (m_oCfgParamsWrite != null)
            {
                int nLine = -1;
                // In full mode, the call on the last line is dropped and the softphone
                // uninitialized before the adapters are changed; Initialize below brings it back
                // up with the new settings.
                if (m_bConfigOnly == false)
                {
                    nLine = oSoftPhone.GetNumLines() - 1;
                    oSoftPhone.Drop(nLine, 0, "");
                    oSoftPhone.Uninitialize();
                }
                // m_oCfgParamsWrite is read here without the lock; SetConfigParams may replace it
                // concurrently.
                oSoftPhone.AudioUseOnlySelected = m_oCfgParamsWrite.m_bAudioUseOnlySelected;
                oSoftPhone.AudioDeviceType = m_oCfgParamsWrite.m_eAudioDeviceType;
                oSoftPhone.AudioAdapterPlayback = m_oCfgParamsWrite.m_nAudioAdapterPlayback;
                oSoftPhone.AudioAdapterRecording = m_oCfgParamsWrite.m_nAudioAdapterRecording;
                oSoftPhone.NetworkAdapter = m_oCfgParamsWrite.m_nNetworkAdapter;
                oSoftPhone.MGCPEndPointName = m_oCfgParamsWrite.m_strMGCPEndPointName;
                // In config-only mode the settings are read back so the cached properties reflect
                // what the softphone accepted.
                if (m_bConfigOnly)
                {
                    ReadConfig(oSoftPhone, sp);
                    bRunning = false;
                }
                else
                {
                    Initialize(oSoftPhone, m_bConfigOnly, sp);
                }
                // The completion handler runs on the thread calling WriteParams, after the new
                // settings have been cached.
                if (m_oCfgParamsWrite.m_fOnComplete != null)
                {
                    m_oCfgParamsWrite.m_fOnComplete(this, new EventArgs());
                }
                // Clearing it makes any further WriteCfgParams entries for this request do
                // nothing.
                m_oCfgParamsWrite = null;
            }
        }

        /// <summary>
        /// Asks any live worker to terminate, then closes the wake-up event. Methods that check
        /// m_oEvent refuse new requests after this, while QueryDiagInfo still checks only
        /// m_oThread.
        /// </summary>
        public void Dispose()
        {
            StopSoftPhone();
            // m_oEvent is set to null after closing so later m_oEvent checks see it as gone.
            if (m_oEvent != null)
            {
                m_oEvent.Close();
                m_oEvent = null;
            }
        }

    }
}
