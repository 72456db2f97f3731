using System;
using System.Collections.Generic;
using TalvaLix;
using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
    public partial class SoftPhoneMgr
    {
        //
        // The thread that owns the softphone engine: it starts the engine (or only reads its
        // configuration), then carries out the queued actions until it is told to terminate.
        //
        void SoftPhoneThread(object oStartupParams)
        {
            StartupParams sp = (StartupParams)oStartupParams;
            EMMgcpClass oSoftPhone = null;
            int nLine = -1;
            bool bRunning = true;
            try
            {
                oSoftPhone = new EMMgcpClass();
                oSoftPhone.OnTraceCallback += OnTraceCallback;
                if (m_bConfigOnly)
                {
                    ReadConfig(oSoftPhone, sp);
                    OnSoftPhoneConfigReady(new SoftPhoneStartEventArgs(true, MGCPEndPointName, Muted));
                }
                else
                {
                    nLine = Initialize(oSoftPhone, false, sp);
                    OnSoftPhoneStarted(new SoftPhoneStartEventArgs(false, MGCPEndPointName, Muted));
                }

                while (bRunning)
                {
                    m_oEvent.WaitOne();
                    List<SoftPhoneActionEvent> listEvents = new List<SoftPhoneActionEvent>();
                    lock (this)
                    {
                        listEvents.AddRange(m_qEvents);
                        m_qEvents.Clear();
                    }

                    foreach (SoftPhoneActionEvent e in listEvents)
                    {
                        switch (e.Action)
                        {
                            case SoftPhoneAction.Mute:
                            case SoftPhoneAction.Unmute:
                                oSoftPhone.set_Micro(nLine, e.Action == SoftPhoneAction.Unmute);
                                lock (this)
                                {
                                    m_bMuted = (e.Action == SoftPhoneAction.Mute);
                                }
                                OnSoftPhoneMuteChanged(new SoftPhoneMuteEventArgs(e.Action == SoftPhoneAction.Mute));
                                break;
                            case SoftPhoneAction.Terminate:
                                bRunning = false;
                                break;
                            case SoftPhoneAction.WriteCfgParams:
                                WriteParams(oSoftPhone, sp, ref bRunning);
                                break;
                            case SoftPhoneAction.UpdateCallCount:
                                ShoreTrace.TraceLn("[SoftPhone] in use: " + InUse);
                                break;
                            case SoftPhoneAction.SendDigits:
                                oSoftPhone.Dial(nLine, (string)e.Params);
                                break;
                            case SoftPhoneAction.QueryDiagnostics:
                                DoDiagnostics(oSoftPhone, (QueryDiagnosticInfo)e.Params);
                                break;
                            case SoftPhoneAction.EnableTracing:
                                oSoftPhone.OnTraceCallback -= OnTraceCallback;
                                if ((bool)e.Params)
                                {
                                    oSoftPhone.OnTraceCallback += OnTraceCallback;
                                }
                                break;
                            case SoftPhoneAction.RefreshAdapters:
                                ReadConfig(oSoftPhone, sp);
                                m_oEventAdapters.Set();
                                break;
                        }
                    }
                }
            }
            catch (Exception x)
            {
                ShoreTrace.TraceLn("[SoftPhone] failed: " + x);
                OnSoftPhoneInitFailure(new StringEventArgs(x.Message));
            }
            finally
            {
                if (oSoftPhone != null && !m_bConfigOnly && nLine >= 0)
                {
                    try
                    {
                        oSoftPhone.Drop(nLine, 0, "");
                        oSoftPhone.Uninitialize();
                    }
                    catch (Exception x)
                    {
                        ShoreTrace.TraceLn("[SoftPhone] failed to stop: " + x.Message);
                    }
                }
                OnSoftPhoneStopped(EventArgs.Empty);
            }
        }
    }
}
