/*
 * Uploads contact lists to a CAS server on a background worker thread and reports progress through
 * an IUploadCallback. Each StartUploadContacts overload hands the worker either one list, using
 * the source and timestamp held in fields, or a dictionary mapping each source to a timestamp and
 * a list. UploadThreadRoutine then runs UploadData once per source. Each UploadData pass logs in
 * if needed, opens the upload with BeginUpload, sends contacts in chunks of 50 and closes with
 * EndUpload, backing off exponentially while the server reports its limit reached. StopUpload sets
 * a lock-protected flag that the sleep and polling loops check, then waits for the worker to
 * finish.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Jayrock.Json;

using EvroTro.CAS.Connection;
using EvroTro.CAS.Api.ContactUpload;
using EvroTro.CAS.Api;
using EvroTro.Tracing;
using EvroTro.PCM.Utils;
using System.Windows.Forms;
using Evrotro.Generics;

namespace EvroTro.PCM.ContactUpload
{
    public class CASUploader
    {
        /// <summary>
        /// Values 0 to 4 are the distinct results. The upper-case names are aliases with the same
        /// numbers, so they compare equal to their targets and cannot serve as separate case labels
        /// in one switch.
        /// </summary>
        public enum UploadResult
        {
            Success = 0,
            Cancelled = 1,
            GenericFailure = 2,
            LoginFailure = 3,
            LimitExceeded = 4,

            // The names that callers of other versions give these values.
            NO_ERROR = Success,
            NOTHING_TO_DO = Success,
            TOKEN_EXPIRED = LoginFailure,
            LIMIT_EXCEEDED = LimitExceeded
        }

        public interface IUploadCallback
        {
            void Started(Object context);
            void Aborted(Object context);
            void Finished(UploadResult eResult, string sSource, Object context);
            void Completed(Object context);
            void TraceHook(bool bError, string str);
        }

        /// <summary>
        /// Source and timestamp sent with BeginUpload. They come from the constructor, the
        /// two-string StartUploadContacts overload, or each dictionary entry in the worker, and
        /// UploadData fails if either is empty.
        /// </summary>
        string m_sSource = "";
        string m_sTimestamp = "";

        CASClient m_oCASClient;
        CASUserConnectionParams m_oCredentials;

        /// <summary>
        /// Written only under lock(this) by StopUpload and read through IsStopped. It is never
        /// reset, so a stopped instance stays stopped.
        /// </summary>
        bool m_bStop = false;
        /// <summary>
        /// Set by a StartUploadContacts overload and not cleared here, so an instance accepts one
        /// upload start and later calls return false.
        /// </summary>
        Thread m_workerThread = null;
        bool m_bFromCMWin;

        // temporarily keep all callback with this class
        IUploadCallback m_uploadCallback = null;
        CertificateIssueHandler m_certificateHandler;

        // EVENT HANDLERS FOR STATE CHANGES IN LOGIN PROCEDURE
        bool loginProcessDone;

        public CASUploader(string sAppId,
                            CASUserConnectionParams oCredentials,
                            string sSource,
                            string sTimestamp,
                            bool bFromCMWin,
                            CertificateIssueHandler certificateHandler)
        {
            m_oCredentials = oCredentials;
            m_sSource = sSource;
            m_sTimestamp = sTimestamp;
            m_oCASClient = new CASClient(CASClientType.Client, sAppId + Assembly.GetExecutingAssembly().GetName().Version.ToString(), false);
            m_bFromCMWin = bFromCMWin;
            m_certificateHandler = certificateHandler;
        }


        /// <summary>
        /// Logs out only when the client is connected, so it can run after a failed or skipped
        /// login without effect.
        /// </summary>
        private void Close()
        {
            if (m_oCASClient.ClientState == CASClient.CASClientState.Connected)
            {
                m_oCASClient.LogoutAndDisconnectSync();
            }
        }

        /// <summary>
        /// Waits up to 15000 ms. Any status other than 200 OK yields null, which every caller in
        /// UploadData treats as GenericFailure.
        /// </summary>
        ICASResponse PerformRequest(string sRequest)
        {
            ICASResponse response = m_oCASClient.SendRequestWithTimeout(15000, sRequest, CASRequestFlags.NoFlags, null);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return response;
            }
            return null;
        }

        /// <summary>
        /// Sleeps in one-second steps and checks the stop flag before each one. It returns false as
        /// soon as a stop is seen, or true after the full time, so a stop is noticed within about a
        /// second. Zero or a negative count returns true at once.
        /// </summary>
        bool SleepSeconds(int nSeconds)
        {
            for (int i = 0; i < nSeconds; ++i)
            {
                if (IsStopped)
                {
                    return false;
                }
                Thread.Sleep(1000);
            }
            return true;
        }

        bool Login()
        {
            // ServicePointManager's callback is process-wide, so this assignment applies to every
            // HTTPS request made through that class in the process, not only to this uploader's.
            ServicePointManager.ServerCertificateValidationCallback = ContactUploadCertificateValidationCallback;

            // Login
            bool bReturn = m_oCASClient.ClientState == CASClient.CASClientState.Connected;
            // An existing connection is reused without logging in again. This is what lets the
            // dictionary run upload several sources over one session.
            if (bReturn)
            {
                return bReturn;
            }

            string sFunction = string.Format("Login as {0} to {1}", m_oCredentials.UserName, m_oCredentials.Server);
            m_uploadCallback.TraceHook(false, sFunction);
            loginProcessDone = false;

            // The handler is attached only for this attempt. Removing it with a new delegate at
            // the end works because delegates compare equal by target and method.
            m_oCASClient.CASConnectionEvent += new CASConnectionEventHandler(CASConnectionEvent);

            m_oCASClient.Login(m_oCredentials);
            // Polls every 3 seconds. Any event that ends the attempt stops the loop, and success
            // is then judged from ClientState rather than from which event arrived. A stop ends
            // the loop with false, so UploadData reports a stopped login as LoginFailure.
            while (!bReturn && !IsStopped)
            {
                if (loginProcessDone)
                {
                    bReturn = m_oCASClient.ClientState == CASClient.CASClientState.Connected;
                    break;
                }
                SleepSeconds(3);
            }

            m_oCASClient.CASConnectionEvent -= new CASConnectionEventHandler(CASConnectionEvent);
            return bReturn;
        }

        void CASConnectionEvent(object sender, CASConnectionEventArgs e)
        {
            ShoreTrace.TraceLn("CASContactUpload.CASConnectionEvent: " + e.Event + " " + e.Data);
            // Every listed event, successful or not, marks the login attempt as finished. Events
            // not listed leave the flag unchanged, and polling goes on.
            switch (e.Event)
            {
                case CASConnectionEventArgs.CASConnectionEvent.LoginCompleted:
                case CASConnectionEventArgs.CASConnectionEvent.LoginFailed:
                case CASConnectionEventArgs.CASConnectionEvent.ConnectCompleted:
                case CASConnectionEventArgs.CASConnectionEvent.Diconnect:
                case CASConnectionEventArgs.CASConnectionEvent.AlreadyConnected:
                case CASConnectionEventArgs.CASConnectionEvent.ConnectionTimeout:
                case CASConnectionEventArgs.CASConnectionEvent.OracleConnectionPendingEvent:
                case CASConnectionEventArgs.CASConnectionEvent.LivenessFailure:
                    loginProcessDone = true;
                    break;
            }
        }

    /// <summary>
    /// Accepts a server certificate only when there are no SSL policy errors.
    /// </summary>
    public bool ContactUploadCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain,SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        } 

        bool IsStopped
        {
            get { lock (this) { return m_bStop; } }
        }

        /// <summary>
        /// Joins outside the lock because the worker reads IsStopped, which takes the same lock,
        /// and holding it during Join would deadlock. The join can last until an in-flight
        /// request's 15 s timeout or the current sleep step ends. Without a worker, it only sets
        /// the flag, so a worker started later ends at its first check and reports Aborted.
        /// </summary>
        public void StopUpload()
        {
            Thread workerThread = null;
            lock (this)
            {
                m_bStop = true;
                workerThread = m_workerThread;
            }
            if (workerThread != null)
            {
                workerThread.Join();
            }
        }

        /// <summary>
        /// The mapped name is what BeginUpload, AddContactsChunked and EndUpload send. Finished
        /// still reports the unmapped m_sSource.
        /// </summary>
        string GetSource()
        {
            if (m_bFromCMWin)
            {
                return Sources.ToCMWinName(m_sSource);
            }
            return m_sSource;
        }

        /// <summary>
        /// Traces the number of failed ids, then up to three string ids on one line separated by
        /// spaces. Non-string entries are skipped and not counted. Text that does not parse as an
        /// object produces no trace.
        /// </summary>
        void PrintBadData(string sJson)
        {
            // e.g. {"response":"bad-input-data-error","pri":138,"mac":78641,"message":"Malformed contact input data: Contact field failed size restriction check","bad-upload-data":"FieldLength","detail":"10010002|DepartmentName:DEVELOPER|","failed-ids":  ["10010002"]}
            JsonObject joUploadResult = JsonUtilities.ParseJsonObject(sJson);
            if (joUploadResult != null)
            {
                JsonArray arFailedIDs = joUploadResult["failed-ids"] as JsonArray;
                if (arFailedIDs != null)
                {
                    string sMessage = string.Format("CAS returned {0} failed-ids. Printing up to 3 items...", arFailedIDs.Length);
                    m_uploadCallback.TraceHook(true, sMessage);
                    
                    int nPrintedId = 0;
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < arFailedIDs.Length; ++i)
                    {
                        if (arFailedIDs[i] is string)
                        {
                            sb.Append(arFailedIDs[i] as string);
                            sb.Append(" ");
                            ++nPrintedId;
                            if (nPrintedId >= 3)
                            {
                                break;
                            }
                        }
                    }
                    m_uploadCallback.TraceHook(true, sb.ToString());
                }
                else
                {
                    m_uploadCallback.TraceHook(true, "Can't print failed-ids");       
                }
            }    
        }

        /// <summary>
        /// Runs one BeginUpload, chunks, EndUpload sequence for the current m_sSource and
        /// m_sTimestamp. It returns early on missing input. bClose decides whether the connection
        /// is closed afterwards, even on exceptions.
        /// </summary>
        UploadResult UploadData(List<ContactData> contacts, bool bClose)
        {
            // A null list returns Success without connecting. An empty list is not caught here and
            // still sends BeginUpload and EndUpload with no contacts request between them.
            if (contacts == null)
            {
                m_uploadCallback.TraceHook(false, "Upload ends: contacts list is empty");
                return UploadResult.Success;
            }

            if (m_oCredentials == null)
            {
                m_uploadCallback.TraceHook(true, "Upload fails: no credentials to login");
                return UploadResult.GenericFailure;
            }

            if (String.IsNullOrEmpty(m_sSource))
            {
                m_uploadCallback.TraceHook(true, "Upload fails: no Source");
                return UploadResult.GenericFailure;
            }
            if (String.IsNullOrEmpty(m_sTimestamp))
            {
                m_uploadCallback.TraceHook(true, "Upload fails: no timestamp");
                return UploadResult.GenericFailure;
            }

            // True only between a successful BeginUpload and the sending of its EndUpload. The
            // finally block uses it to close the open upload with the abort flag after an
            // exception or an early return.
            bool bAborted = false;
            
            int nRetry = 1;
            const int nBaseDelaySec = 60; // 1 minute
            const int nMaxDelaySec = 1000; // 16 min 40 sec
            Random rnd = new Random();
            int nJitterSec = rnd.Next(10, 20); // 10-20 sec jitter

            try
            {
                bool bContinue = true;
                UploadResult eReturn = UploadResult.Success;

                // Works on a copy, so removing sent chunks never changes the caller's list.
                List<ContactData> listToProcess = new List<ContactData>();
                listToProcess.AddRange(contacts);

                // Repeats only after a LimitExceeded2 backoff. Every other path sets bContinue to
                // false or returns.
                while (bContinue)
                {
                    // Breaking here returns eReturn, which is still Success at this point. A stop
                    // during a backoff therefore yields Success, and UploadThreadRoutine reports
                    // Aborted instead of Finished.
                    if (IsStopped)
                    {
                        break;
                    }

                    if (!Login())
                    {
                        m_uploadCallback.TraceHook(true, "Login failed. No upload.");
                        return UploadResult.LoginFailure;
                    }

                    string sRequest = Requests.BeginUpload(GetSource(), m_sTimestamp);
                    ICASResponse response = PerformRequest(sRequest);
                    if (response == null)
                    {
                        m_uploadCallback.TraceHook(true, "Upload fails: BeginUpload got null response");
                        return UploadResult.GenericFailure;
                    }

                    CASErrorCode.ErrorValues eError = CASErrorCode.ConvertErrorCode(response.Response);
                    if (eError == CASErrorCode.ErrorValues.LimitExceeded2)
                    {
                        // try again for incremental upload
                        nJitterSec = rnd.Next(10, 20);
                        // Jitter is 10 to 19 s. Retry 1 waits 120 + jitter, 130 to 139 s. Retry 4
                        // waits 960 + jitter, 970 to 979 s. From retry 5 on, 1920 + jitter exceeds
                        // the cap, so the wait is 1000 s. Even at retry 25, 60 * 2^25 =
                        // 2,013,265,920 still fits in an int before Math.Min applies.
                        int nDelaySec = Math.Min(nMaxDelaySec, nBaseDelaySec * (int)(Math.Pow(2, nRetry)) + nJitterSec);
                        m_uploadCallback.TraceHook(true, "Delay upload next retry is in " + nDelaySec.ToString() + " sec");
                        SleepSeconds(nDelaySec);

                        nRetry++;
                        // Allows 25 waits, roughly 1,900 s for the first four plus 21 × 1000 s, a
                        // little over six hours, before the upload is given up as Cancelled.
                        if (nRetry > 25)
                        {
                            m_uploadCallback.TraceHook(true, "Max retry reached");
                            return UploadResult.Cancelled;
                        }
                        continue;
                    }
                    else if (eError == CASErrorCode.ErrorValues.Success)
                    {
                        // ok to add contacs
                        bAborted = true;
                    }
                    else if (eError == CASErrorCode.ErrorValues.CancelImport)
                    {
                        m_uploadCallback.TraceHook(true, "Upload ends: result CancelImport");
                        return UploadResult.Cancelled;
                    }
                    else
                    {
                        m_uploadCallback.TraceHook(true, "Upload error:" + response.Response);
                        m_uploadCallback.TraceHook(true, "Upload error:" + CASErrorCode.FormatError((int)eError));
                        return UploadResult.GenericFailure;
                    }

                    // Takes up to 50 contacts from the front per request. For example, 120
                    // contacts go out as 50, 50 and 20.
                    while (listToProcess.Count > 0)
                    {
                        // break into several portions
                        List<ContactData> contactsPortion = new List<ContactData>();
                        for (int nIndex = 0; nIndex < Math.Min(50, listToProcess.Count); ++nIndex)
                        {
                            contactsPortion.Add(listToProcess[nIndex]);
                        }

                        sRequest = Requests.AddContactsChunked(GetSource(), contactsPortion);
                        response = PerformRequest(sRequest);
                        if (response == null)
                        {
                            m_uploadCallback.TraceHook(true, "Upload fails: AddContactsChunked got null response");
                            return UploadResult.GenericFailure;
                        }

                        eError = CASErrorCode.ConvertErrorCode(response.Response);
                        // Success drops the chunk just sent. BadInputData logs the failed ids and
                        // also drops it, so bad chunks are skipped, not resent. WrongContext
                        // discards the rest but still ends the upload normally. GenFailure and
                        // LimitExceeded discard the rest, record the result and still send
                        // EndUpload. Any other code returns at once, leaving the abort to the
                        // finally block.
                        switch (eError)
                        {
                            case CASErrorCode.ErrorValues.Success:
                                listToProcess.RemoveRange(0, Math.Min(50, listToProcess.Count));
                                break;
                            case CASErrorCode.ErrorValues.BadInputData:
                                {
                                    PrintBadData(response.JsonStr);
                                    listToProcess.RemoveRange(0, Math.Min(50, listToProcess.Count));
                                }
                                break;
                            case CASErrorCode.ErrorValues.WrongContext:
                                {
                                    listToProcess.Clear();
                                }
                                break;
                            case CASErrorCode.ErrorValues.GenFailure:
                                {
                                    listToProcess.Clear();
                                    m_uploadCallback.TraceHook(true, "Upload fails: CAS sent GenFailure");
                                    bContinue = false;
                                    eReturn = UploadResult.GenericFailure;
                                    // This break leaves only the switch. The chunk loop then ends
                                    // because the list is empty.
                                    break;
                                }
                            case CASErrorCode.ErrorValues.LimitExceeded:
                                {
                                    listToProcess.Clear();
                                    bContinue = false;
                                    eReturn = UploadResult.LimitExceeded;
                                    break;
                                }
                            default:
                                {
                                    listToProcess.Clear();
                                    m_uploadCallback.TraceHook(true, "Upload fails:" + response.Response);
                                    bContinue = false;
                                    return UploadResult.GenericFailure;
                                }
                        }
                    }

                    // bAborted is cleared before the response is checked, so a failed or null
                    // EndUpload is never followed by an abort request.
                    sRequest = Requests.EndUpload(GetSource(), false);
                    response = PerformRequest(sRequest);
                    bAborted = false;
                    if (response == null)
                    {
                        m_uploadCallback.TraceHook(true, "Upload fails: EndUpload got null response");
                        return UploadResult.GenericFailure;
                    }
                    eError = CASErrorCode.ConvertErrorCode(response.Response);
                    // On Success the result is still eReturn, which may carry GenericFailure or
                    // LimitExceeded from the chunk loop. BadInputData sets GenericFailure.
                    // WrongContext, LimitExceeded and other codes return at once, whatever the
                    // chunks produced.
                    switch (eError)
                    {
                        case CASErrorCode.ErrorValues.Success:
                            m_uploadCallback.TraceHook(false, "Upload succeeded.");
                            bContinue = false;
                            break;
                        case CASErrorCode.ErrorValues.BadInputData:
                            {
                                m_uploadCallback.TraceHook(true, "Upload fails. Bad input data.");
                                eReturn = UploadResult.GenericFailure;
                                PrintBadData(response.JsonStr);
                                bContinue = false;
                                break;
                            }
                        case CASErrorCode.ErrorValues.WrongContext:
                            {
                                m_uploadCallback.TraceHook(true, "Upload fails: Wrong context");
                                bContinue = false;
                                return UploadResult.GenericFailure;
                            }
                        case CASErrorCode.ErrorValues.LimitExceeded:
                            {
                                bContinue = false;
                                return UploadResult.LimitExceeded;
                            }
                        default:
                            {
                                m_uploadCallback.TraceHook(true, "Upload fails:" + response.Response);
                                bContinue = false;
                                return UploadResult.GenericFailure;
                            }
                    }
                }
                return eReturn;
            }
            catch (Exception e)
            {
                m_uploadCallback.TraceHook(true, "WorkerThreadRoutine exception: " + e.Message);
                return UploadResult.GenericFailure;
            }
            finally
            {
                // The abort request's reply is ignored. It is sent with the same 15 s timeout
                // before any Close.
                if (bAborted)
                {
                    m_uploadCallback.TraceHook(false, "Sending EndUpload with Abort flag");

                    string sRequest = Requests.EndUpload(GetSource(), true);
                    m_oCASClient.SendRequestWithTimeout(15000, sRequest, CASRequestFlags.NoFlags, null);
                }
                if (bClose)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// The parameter is a three-element array: the contacts (a list or a source dictionary),
        /// the callback, and a context object that is passed back unchanged to every callback.
        /// After a stop, only Aborted is called, with no Finished or Completed.
        /// </summary>
        private void UploadThreadRoutine(object oParam)
        {
            object[] oaParams = oParam as object[];
            m_uploadCallback = oaParams[1] as IUploadCallback;

            UploadResult eResult = UploadResult.Cancelled;

            // A single list is uploaded with bClose true, so the connection is closed inside
            // UploadData.
            if (oaParams[0] is List<ContactData>)
            {
                m_uploadCallback.Started(oaParams[2]);

                eResult = UploadData(oaParams[0] as List<ContactData>, true);
                if (IsStopped)
                {
                    m_uploadCallback.Aborted(oaParams[2]);
                    return;
                }
                m_uploadCallback.Finished(eResult, m_sSource, oaParams[2]);
                m_uploadCallback.Completed(oaParams[2]);
            }
            else // it is a Dictionary
            {
                Dictionary<string, Pair<string, List<ContactData>>> uploadQueue =
                    oaParams[0] as Dictionary<string, Pair<string, List<ContactData>>>;

                m_uploadCallback.Started(oaParams[2]);

                try
                {
                    foreach (KeyValuePair<string, Pair<string, List<ContactData>>> pair in uploadQueue)
                    {
                        // Each entry overwrites the source and timestamp fields, so afterwards
                        // they hold the last entry processed. Passing bClose false keeps one
                        // session across all sources, and the finally block closes it once, even
                        // on exceptions.
                        m_sSource = pair.Key;
                        m_sTimestamp = pair.Value._1;

                        eResult = UploadData(pair.Value._2, false);
                        // The stop flag is checked after each source. The source that was
                        // interrupted gets no Finished call.
                        if (IsStopped)
                        {
                            break;
                        }
                        m_uploadCallback.Finished(eResult, m_sSource, oaParams[2]);
                    }
                }
                finally
                {
                    Close();
                }

                if (IsStopped)
                {
                    m_uploadCallback.Aborted(oaParams[2]);
                    return;
                }
                m_uploadCallback.Completed(oaParams[2]);
            }
        }

        /// <summary>
        /// All three overloads refuse a second start once a worker exists, checking and creating it
        /// under the same lock. The worker is a background thread, so it does not keep the process
        /// alive. This overload uses the source and timestamp given to the constructor.
        /// </summary>
        public bool StartUploadContacts(List<ContactData> contacts, IUploadCallback callback, Object context)
        {
            lock (this)
            {
                if (m_workerThread != null)
                {
                    return false;
                }
                m_workerThread = new Thread(UploadThreadRoutine);
                m_workerThread.IsBackground = true;
                m_workerThread.Start(new object[3] { contacts, callback, context });
                return true;
            }
        }

        /// <summary>
        /// Replaces the constructor's source and timestamp before the worker starts. The lock keeps
        /// this from racing with another start on the same instance.
        /// </summary>
        public bool StartUploadContacts(string sSource, string sTimestamp, List<ContactData> contacts, IUploadCallback callback, Object context)
        {
            lock (this)
            {
                if (m_workerThread != null)
                {
                    return false;
                }
                m_sSource = sSource;
                m_sTimestamp = sTimestamp;
                m_workerThread = new Thread(UploadThreadRoutine);
                m_workerThread.IsBackground = true;
                m_workerThread.Start(new object[3] { contacts, callback, context });
                return true;
            }
        }

        // Start upload for multiple sources
        public bool StartUploadContacts(Dictionary<string, Pair<string, List<ContactData>>> contacts, IUploadCallback callback, Object context)
        {
            lock (this)
            {
                if (m_workerThread != null)
                {
                    return false;
                }
                m_workerThread = new Thread(UploadThreadRoutine);
                m_workerThread.IsBackground = true;
                m_workerThread.Start(new object[3] { contacts, callback, context });
                return true;
            }
        }
    }

    public class ErrorFormatter
    {
        /// <summary>
        /// Passes nLimit and sAppName as the first and second arguments to the localized
        /// ContactUploadLimitExceeded format string.
        /// </summary>
        public static string FormatLimitExceeded(int nLimit, string sAppName)
        {
            return String.Format(Utils.Properties.LocalizableStrings.ContactUploadLimitExceeded, nLimit, sAppName);
        }
    }

}
