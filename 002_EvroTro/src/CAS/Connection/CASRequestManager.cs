/*
 * Serializes CAS JSON POST requests through one background thread: callers enqueue request
 * contexts, and the thread dispatches them, merging compatible queued requests into a single batch
 * post. Each dispatch sets m_bAwaitingResponse, and the asynchronous stream and response callbacks
 * clear it and signal m_event, so the next request waits until the previous exchange ends (logout
 * excepted). m_oSync guards the queue and the flags shared between callers, the thread and those
 * callbacks. WebPostRequestSync wraps the asynchronous path with a wait, and Shutdown lets queued
 * and in-flight work drain before the thread exits.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Net;
using Jayrock.Json;
using EvroTro.CAS.Api;
using EvroTro.Tracing.CASIntfCSharp;
using DateTime = System.DateTime;

namespace EvroTro.CAS.Connection
{
	/// <summary>
	/// This class maintains a list of JSON POST requests to its target URL.  The CASConnectionUtils class 
	/// uses this infrastructure to submit all requests in a serialized fashion.
	/// </summary>
	public class CASRequestManager
	{
		/// <summary>
		/// The dispatch thread runs from construction, so requests can be queued at once.
		/// </summary>
		public CASRequestManager()
		{
			Start();
		}


		private void Start()
		{
			Thread oThread = new Thread(new ThreadStart(RequestThread));
			oThread.Name = "CAS Request Thread";
			oThread.IsBackground = true;
			// The worker's formatting culture comes from the creating thread's UI culture, not
			// from its CurrentCulture.
			oThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
			oThread.Start();

			m_oThread = oThread;
		}

		/// <summary>
		/// Acts only after Shutdown has both set the flag and detached the thread; on a running
		/// manager it does nothing.
		/// </summary>
		public void Restart()
		{
			if (m_oThread == null && m_bShutdown)
			{
				m_bShutdown = false;
				Start();
			}
		}

		/// <summary>
		/// Clears the in-flight flag before signalling, so the woken dispatch loop sees it false
		/// and may send the next queued request.
		/// </summary>
		private void NotifyDoneWaitingResponse()
		{
			lock (m_oSync)
			{
				m_bAwaitingResponse = false;
			}
			m_event.Set();
		}

		private void NotifyException(Exception x)
		{
			if (ExceptionInProcessing != null)
			{
				ExceptionInProcessing(this, new ExceptionEventArgs(x));
			}
		}

		private void SuspendEvents(bool b)
		{
			if (b)
			{
				if (CASEventsSuspended != null)
				{
					CASEventsSuspended(this, new EventArgs());
				}
			}
			else
			{
				if (CASEventsResumed != null)
				{
					CASEventsResumed(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// After Shutdown the loop keeps running until the queue is empty and no response is
		/// outstanding, so pending requests are not dropped.
		/// </summary>
		private bool KeepRunning
		{
			get
			{
				lock (m_oSync)
				{
					return !m_bShutdown || m_queue.Count > 0 || m_bAwaitingResponse;
				}
			}
		}

		private void RequestThread()
		{
			List<WebPostRequestContext> listContexts = new List<WebPostRequestContext>();
			while (KeepRunning)
			{
				lock (m_oSync)
				{
					// Nothing is dequeued while a response is outstanding; the loop just waits for
					// the next signal.
					if (!m_bAwaitingResponse && m_queue.Count > 0)
					{
						listContexts.Add(m_queue[0]);
						m_queue.RemoveAt(0);
						// The head request picks batch partners from anywhere in the queue. Each
						// candidate is checked against the head only, and matches are removed so
						// they are not sent twice.
						if (!listContexts[0].NoBatch)
						{
							foreach (WebPostRequestContext c in m_queue)
							{
								if (listContexts[0].CanBatchWith(c))
								{
									listContexts.Add(c);
								}
							}
							foreach (WebPostRequestContext c in listContexts)
							{
								m_queue.Remove(c);
							}
						}

						// Logout does not hold the dispatcher, so requests queued behind it can go
						// out without waiting for its response.
						if (listContexts[0].CASRequestType != CASRequestType.Logout)
						{
							m_bAwaitingResponse = true;
						}
					}
				}

				if (listContexts.Count > 0)
				{
					// A single request is posted as is; several are wrapped so that one post
					// carries all their JSON and the reply is split back out.
					if (listContexts.Count == 1)
					{
						listContexts[0].BeginGetRequestStream();
					}
					else
					{
						// Make a batch request context that can make a batch out of all the 
						//	queued JSON request strings.
						WebPostBatchRequestContext context = new WebPostBatchRequestContext(this, listContexts);
						context.BeginGetRequestStream();
					}
					listContexts.Clear();
				}

				// m_event is auto-reset and is set by enqueueing, by each completion and by
				// Shutdown; any of these wakes the loop for another pass.
				if (KeepRunning)
				{
					m_event.WaitOne();
				}
			}
		}

		/// <summary>
		/// Builds the request context, including its WebRequest, outside the lock, then queues it
		/// and wakes the dispatch thread. Empty post data is rejected with ArgumentException before
		/// anything is created.
		/// </summary>
		public string BeginWebPostRequest(CASConnectionParams ccp,
											CASRequestType eRequestType,
											string sPostData,
											RequestResponseCallback callback,
											object state,
											CASRequestFlags eFlags,
											string sTag,
											int nTimeout,
											bool bHttps)
		{
			if (String.IsNullOrEmpty(sPostData))
			{
				throw new ArgumentException("sPostData is null or empty");
			}

			WebPostRequestContext oContext = new WebPostRequestContext(this,
																		ccp,
																		eRequestType,
																		sPostData,
																		callback,
																		state,
																		eFlags,
																		sTag,
																		nTimeout,
																		bHttps);
			lock (m_oSync)
			{
				// With the skip flag and a non-empty tag, queued requests that opted in with the
				// same tag are dropped, so only the newest of them is sent.
				if (oContext.SkipsBasedOnTag)
				{
					List<WebPostRequestContext> listSkips = new List<WebPostRequestContext>();
					foreach (WebPostRequestContext c in m_queue)
					{
						if (oContext.SkipBasedOnTag(c))
						{
							listSkips.Add(c);
						}
					}
					foreach (WebPostRequestContext c in listSkips)
					{
						m_queue.Remove(c);
					}
				}

				// Low-priority entries always form the queue's tail, so a normal request goes in
				// front of the first of them. Example: with queue [A, B, L1, L2], where L marks
				// low priority, adding normal C gives [A, B, C, L1, L2]. It is appended when the
				// tail is not low priority or the new request is.
				if (!oContext.IsLowPriority && 0 < m_queue.Count && m_queue[m_queue.Count - 1].IsLowPriority)
				{
					for (int i = 0; i < m_queue.Count; i++)
					{
						if (m_queue[i].IsLowPriority)
						{
							m_queue.Insert(i, oContext);
							break;
						}
					}
				}
				else
				{
					m_queue.Add(oContext);
				}
			}
			m_event.Set();
			return oContext.RequestUriString;			// For debugging purposes.
		}

		/// <summary>
		/// Shared machinery for one HTTP post: builds the WebRequest up front, writes the JSON
		/// bytes when the request stream is ready, reads the response and reports through the
		/// subclass's DoCallback. It also releases the manager's in-flight flag and resumes events
		/// once the exchange ends.
		/// </summary>
		private abstract class WebPostRequestContextBase : CASClientRequestContext
		{
			protected WebPostRequestContextBase(CASRequestManager oReqMgr,
												CASConnectionParams ccp,
												CASRequestType eRequestType,
												string sJson,
												int nTimeout,
												bool bHttps)
				: base(null)
			{
				m_oReqMgr = oReqMgr;
				m_ccp = ccp;
				m_eRequestType = eRequestType;
				m_sJson = sJson;
				m_bHttps = bHttps;
				// A zero or negative timeout keeps the 5000 ms default.
				if (0 < nTimeout)
				{
					m_nTimeout = nTimeout;
				}

				// The timeout passed here is whole seconds plus one: 5000 ms gives 6, and 12500 ms
				// gives 13.
				WebRequest oWebRequest = CASConnectionUtils.CreateWebPostRequest(m_ccp, m_eRequestType, m_nTimeout / 1000 + 1, m_bHttps);

				UTF8Encoding encoding = new UTF8Encoding();
				// ContentLength must be the UTF-8 byte count, which differs from the string length
				// for non-ASCII text.
				m_abJsonData = encoding.GetBytes(m_sJson);

				oWebRequest.ContentType = "application/x-www-form-urlencoded";
				oWebRequest.ContentLength = m_abJsonData.Length;
				SetWebRequest(oWebRequest);
			}

			/// <summary>
			/// Used for batches: the request type, connection parameters and HTTPS setting come
			/// from the first batched request, and callers pass 0 so the default timeout applies.
			/// </summary>
			protected WebPostRequestContextBase(CASRequestManager oReqMgr,
												WebPostRequestContextBase template,
												string sJson,
												int nTimeout)
				: this(oReqMgr, template.m_ccp, template.m_eRequestType, sJson, nTimeout, template.m_bHttps)
			{
			}


			/// <summary>
			/// Registers a one-shot wait on the stream handle; if it is not signalled within
			/// m_nTimeout ms, the abort callback runs with bTimedOut true.
			/// </summary>
			internal void BeginGetRequestStream()
			{
				ThreadPool.RegisterWaitForSingleObject(WebRequest.BeginGetRequestStream(new AsyncCallback(this.OnStreamReady), this).AsyncWaitHandle,
													   WebRequestTimeoutAbortCallback, this, m_nTimeout, true);
			}

			public void WebRequestTimeoutAbortCallback(object state, bool bTimedOut)
			{
				if (bTimedOut)
				{
					ShoreTrace.TraceLn("Following request is timed out. Timeout value = " + m_nTimeout);
					ShoreTrace.TraceLn("Timed out request is = " + m_eRequestType);
					// Only timeouts abort; a normal signal is ignored here because OnStreamReady
					// handles completion.
					ABCConnect.Utils.HttpUtils.WebRequestTimeoutAbortCallback(state, bTimedOut);
					ShoreTrace.TraceLn("End of timeout reporting");
				}
			}

			private void OnStreamReady(IAsyncResult result)
			{
				if (result.AsyncState != this)
				{
					throw new ApplicationException("CASConnectionUtils.WebPostRequestContext.OnStreamReady: result.AsyncState != this");
				}

				// eStatus doubles as a marker. It stays OK only when the body was written and the
				// response read was started; in every other case the finally block releases the
				// dispatcher and resumes events, since no OnGetResponse will follow.
				HttpStatusCode eStatus = HttpStatusCode.ServiceUnavailable;
				// Suspension is raised before the post and resumed by whichever callback ends the
				// exchange.
				if (SuspendEvents)
				{
					m_oReqMgr.SuspendEvents(true);
				}
				try
				{
					if (result.IsCompleted)
					{
						try
						{
							eStatus = HttpStatusCode.OK;
							Stream oRequestStream = WebRequest.EndGetRequestStream(result);
							try
							{
								oRequestStream.Write(m_abJsonData, 0, m_abJsonData.Length);
							}
							finally
							{
								oRequestStream.Close();
							}

							// Execute requests wait up to 45000 ms for a response whatever timeout
							// was configured; other types use m_nTimeout.
							ThreadPool.RegisterWaitForSingleObject(WebRequest.BeginGetResponse(new AsyncCallback(this.OnGetResponse), this).AsyncWaitHandle,
																   WebRequestTimeoutAbortCallback,
																   this,
																   m_eRequestType == CASRequestType.Execute ? 45000 : m_nTimeout,
																   true);
							return;
						}
						catch (WebException x)
						{
							// Each failure reports through DoCallback with an empty response and
							// the exception mapped to an HTTP status.
							eStatus = ABCConnect.Utils.HttpUtils.WebExceptionToHttpStatusCode(x);
							DoCallback(eStatus, x.Status, string.Empty, null);
							return;
						}
						catch (IOException x)
						{
							ShoreTrace.TraceLn("IO Exception: Cannot write to the network stream.\n" + x.ToString());
							eStatus = HttpStatusCode.InternalServerError;
							DoCallback(HttpStatusCode.InternalServerError, WebExceptionStatus.ConnectFailure, string.Empty, null);
							return;
						}
						catch (Exception x)
						{
							ShoreTrace.TraceLn("Non-web exception caught; returning InternalServerError instead.\n" + x.ToString());
							eStatus = HttpStatusCode.InternalServerError;
							DoCallback(HttpStatusCode.InternalServerError, WebExceptionStatus.UnknownError, string.Empty, null);
							return;
						}
					}
					// Reached only if the stream result is not completed, reporting
					// ServiceUnavailable.
					DoCallback(eStatus, WebExceptionStatus.UnknownError, string.Empty, null);
				}
				finally
				{
					if (eStatus != HttpStatusCode.OK)
					{
						m_oReqMgr.NotifyDoneWaitingResponse();
						m_oReqMgr.SuspendEvents(false);
					}
				}
			}

			private void OnGetResponse(IAsyncResult result)
			{
				if (result.AsyncState != this)
				{
					throw new ApplicationException("CASConnectionUtils.WebPostRequestContext.OnGetResponse: result.AsyncState != this");
				}

				string sResponse = string.Empty;
				WebExceptionStatus eExceptionStatus = WebExceptionStatus.Success;
				// Stays ServiceUnavailable when the result is incomplete or the response is not an
				// HttpWebResponse; it becomes OK only once a response object is obtained.
				HttpStatusCode eStatus = HttpStatusCode.ServiceUnavailable;
				if (result.IsCompleted)
				{
					try
					{
						HttpWebResponse oWebResponse = WebRequest.EndGetResponse(result) as HttpWebResponse;
						if (oWebResponse != null)
						{
							eStatus = HttpStatusCode.OK;
							try
							{
								sResponse = ABCConnect.Utils.HttpUtils.GetResponseData(oWebResponse);
							}
							finally
							{
								oWebResponse.Close();
							}
						}
					}
					catch (WebException x)
					{
						eExceptionStatus = x.Status;
						eStatus = ABCConnect.Utils.HttpUtils.WebExceptionToHttpStatusCode(x);
					}
					catch (IOException x)
					{
						ShoreTrace.TraceLn("IO Exception: Cannot read from the network stream.\n" + x.ToString());
						eExceptionStatus = WebExceptionStatus.ConnectFailure;
						eStatus = HttpStatusCode.InternalServerError;
					}
					catch (Exception x)
					{
						ShoreTrace.TraceLn("Non-web exception caught; returning InternalServerError instead.\n" + x.ToString());
						eExceptionStatus = WebExceptionStatus.UnknownError;
						eStatus = HttpStatusCode.InternalServerError;
					}
				}

				// For logout the dispatcher is released before the callback runs. For other types
				// it is released after, so the next request is not sent until this callback has
				// returned.
				if (m_eRequestType == CASRequestType.Logout)
				{
					try
					{
						m_oReqMgr.NotifyDoneWaitingResponse();
						DoCallback(eStatus, eExceptionStatus, sResponse, null);
					}
					finally
					{
						m_oReqMgr.SuspendEvents(false);
					}
				}
				else
				{
					try
					{
						DoCallback(eStatus, eExceptionStatus, sResponse, null);
					}
					finally
					{
						m_oReqMgr.NotifyDoneWaitingResponse();
						m_oReqMgr.SuspendEvents(false);
					}
				}
			}

			internal abstract void DoCallback(HttpStatusCode eStatus, WebExceptionStatus eWebExceptionStatus, string sResponse, object context);

			/// <summary>
			/// Collects the raw JSON strings in list order, which the batch DoCallback relies on to
			/// match reply elements back to requests.
			/// </summary>
			protected static string MakeBatchRequestString(List<WebPostRequestContext> listToMakeBatchFrom)
			{
				List<string> listRequests = new List<string>();
				foreach (WebPostRequestContext c in listToMakeBatchFrom)
				{
					listRequests.Add(c.m_sJson);
				}
				return CASConnectionUtils.MakeBatchRequestString(listRequests);
			}

			internal abstract bool SuspendEvents { get; }

			/// <summary>
			/// Requests batch only when they share a request type and their connection parameters
			/// compare equal via Equals.
			/// </summary>
			protected bool WebRequestCredentialsMatch(WebPostRequestContextBase other)
			{
				if (m_eRequestType != other.m_eRequestType)
				{
					return false;
				}
				return this.m_ccp.Equals(other.m_ccp);
			}

			private CASRequestManager m_oReqMgr;     
			private CASConnectionParams m_ccp;
			private CASRequestType m_eRequestType = CASRequestType.Execute;
			private string m_sJson;
			private byte[] m_abJsonData;
			private int m_nTimeout = 5000;
			private bool m_bHttps;



			internal string RequestUriString			// For debugging purposes
			{
				get
				{
					return WebRequest.RequestUri.ToString();
				}
			}

			protected void NotifyException(Exception x)
			{
				m_oReqMgr.NotifyException(x);
			}

			internal CASRequestType CASRequestType
			{
				get
				{
					return m_eRequestType;
				}
			}

		}

		/// <summary>
		/// Posts several queued requests as one and fans the single reply back out to each original
		/// request's callback.
		/// </summary>
		private class WebPostBatchRequestContext : WebPostRequestContextBase
		{
			internal WebPostBatchRequestContext(CASRequestManager oReqMgr, List<WebPostRequestContext> listToMakeBatchFrom)
				: base(oReqMgr, listToMakeBatchFrom[0], MakeBatchRequestString(listToMakeBatchFrom), 0)
			{
				m_listBatchedRequests.AddRange(listToMakeBatchFrom);
			}

			private static bool DoesntSuspendEvents(WebPostRequestContext c)
			{
				return !c.SuspendEvents;
			}

			internal override bool SuspendEvents
			{
				get
				{
					// True if any batched request asked for event suspension.
					return !m_listBatchedRequests.TrueForAll(DoesntSuspendEvents);
				}
			}

			internal override void DoCallback(HttpStatusCode eStatus, WebExceptionStatus eWebExceptionStatus, string sResponse, object context)
			{
				JsonArray jsonArr = JsonUtilities.ParseJsonArray(sResponse);
				// Replies are matched by position. When the reply is not an array with exactly one
				// element per request, every request gets an empty response. For example, three
				// requests and a two-element array give each request 206 if the post itself
				// returned 200, and the original status otherwise.
				if (jsonArr != null && jsonArr.Count == m_listBatchedRequests.Count)
				{
					int i = 0;
					foreach (WebPostRequestContext c in m_listBatchedRequests)
					{
						c.DoCallback(eStatus, eWebExceptionStatus, jsonArr[i++].ToString(), context);
					}
				}
				else
				{
					if (eStatus == HttpStatusCode.OK)
					{
						eStatus = HttpStatusCode.PartialContent;			// Return 206 status if response contains fewer responses than 
																			//	the batch request contained requests.
					}
					foreach (WebPostRequestContext c in m_listBatchedRequests)
					{
						c.DoCallback(eStatus, eWebExceptionStatus, string.Empty, context);
					}
				}
			}

			private List<WebPostRequestContext> m_listBatchedRequests = new List<WebPostRequestContext>();
		}

		/// <summary>
		/// One caller's request: it carries the callback, its state object, the flags and an
		/// optional tag, which the queue's skip, priority and batching rules read.
		/// </summary>
		private class WebPostRequestContext : WebPostRequestContextBase
		{
			internal WebPostRequestContext(CASRequestManager oReqMgr,
											CASConnectionParams ccp,
											CASRequestType eRequestType,
											string sJson,
											RequestResponseCallback callback,
											object context,
											CASRequestFlags eFlags,
											string sTag,
											int nTimeout,
											bool bHttps)
				: base(oReqMgr, ccp, eRequestType, sJson, nTimeout, bHttps)
			{
				m_callback = callback;
				m_oResponseContext = context;
				m_eFlags = eFlags;
				m_sTag = sTag;
			}

			/// <summary>
			/// A non-null context overrides the stored state; batches pass null. Exceptions from
			/// the user callback are traced and raised through ExceptionInProcessing instead of
			/// spreading into the network callback.
			/// </summary>
			internal override void DoCallback(HttpStatusCode eStatus, WebExceptionStatus eWebExceptionStatus, string sResponse, object context)
			{
				try
				{
					if (m_callback != null)
					{
						if (context != null)
						{
							m_callback(eStatus, eWebExceptionStatus, sResponse, context, TimedOutWaitingForCertificateValidation);
						}
						else
						{
							m_callback(eStatus, eWebExceptionStatus, sResponse, m_oResponseContext, TimedOutWaitingForCertificateValidation);
						}
					}
				}
				catch (Exception x)
				{
					ShoreTrace.TraceLn(string.Format("Exception in WebPostRequestContext.DoCallback: {0}", x.ToString()));
					ShoreTrace.TraceLn("~~~~~~~~Stack trace:" + x.StackTrace + "\n~~~~~~~~");
					NotifyException(x);
				}
			}

			internal bool NoBatch
			{
				get
				{
					return (m_eFlags & CASRequestFlags.NoBatch) != 0;
				}
			}

			internal override bool SuspendEvents
			{
				get
				{
					return (m_eFlags & CASRequestFlags.SuspendEvents) != 0;
				}
			}

			internal bool IsLowPriority
			{
				get
				{
					return (m_eFlags & CASRequestFlags.LowPriority) != 0;
				}
			}

			internal bool SkipsBasedOnTag
			{
				get
				{
					return (m_eFlags & CASRequestFlags.SkipOlderRequestsWithSameTag) != 0 &&
							!string.IsNullOrEmpty(m_sTag);
				}
			}

			internal bool SkipBasedOnTag(WebPostRequestContext other)
			{
				// Both requests must have opted in with a non-empty tag, and the tags must match
				// exactly, case included.
				return SkipsBasedOnTag && other.SkipsBasedOnTag && this.m_sTag.Equals(other.m_sTag);
			}

			/// <summary>
			/// NoBatch on either side blocks batching, and low and normal priority never mix in one
			/// post.
			/// </summary>
			internal bool CanBatchWith(WebPostRequestContext other)
			{
				if (NoBatch || other.NoBatch)
				{
					return false;
				}
				if (IsLowPriority != other.IsLowPriority)
				{
					return false;
				}
				return WebRequestCredentialsMatch(other);
			}

			private RequestResponseCallback  m_callback;
			private object                   m_oResponseContext;
			/// <summary>
			/// The constructor always overwrites this with the caller's flags.
			/// </summary>
			private CASRequestFlags          m_eFlags = CASRequestFlags.NoBatch;
			private string                   m_sTag;
		}

		/// <summary>
		/// An IAsyncResult that reports completion, carries an exception as its AsyncState and has
		/// no wait handle.
		/// </summary>
		private class AsyncExceptionObject : IAsyncResult
		{
			private Exception m_x;

			internal AsyncExceptionObject(Exception x)
			{
				m_x = x;
			}


			#region IAsyncResult Members

			public object AsyncState
			{
				get
				{
					return m_x;
				}
			}

			public System.Threading.WaitHandle AsyncWaitHandle
			{
				get
				{
					return null;
				}
			}

			public bool CompletedSynchronously
			{
				get
				{
					return false;
				}
			}

			public bool IsCompleted
			{
				get
				{
					return true;
				}
			}

			#endregion
		}


		public ExceptionEventHandler ExceptionInProcessing;
		public EventHandler CASEventsSuspended;
		public EventHandler CASEventsResumed;

		private object m_oSync = new object();

		private List<WebPostRequestContext> m_queue = new List<WebPostRequestContext>();
		private AutoResetEvent m_event = new AutoResetEvent(false);
		private bool m_bShutdown = false;
		private bool m_bAwaitingResponse;
		private Thread m_oThread;

		/// <summary>
		/// Callback used by WebPostRequestSync: copies the outcome into the sync context and
		/// releases the waiting caller. Other state objects are ignored.
		/// </summary>
		private static void OnWebPostRequestResponse(HttpStatusCode eCode, WebExceptionStatus eWebExceptionStatus, string sResponse, object context, bool bTimedOutWaitingForCertificateValidation)
		{
			WebPostRequestSyncContext oSyncContext = context as WebPostRequestSyncContext;
			if (oSyncContext != null)
			{
				oSyncContext.HttpStatusCode = eCode;
				oSyncContext.WebExceptionStatus = eWebExceptionStatus;
				oSyncContext.Response = sResponse;
				oSyncContext.AutoResetEvent.Set();
			}
		}

		// Cause BeginWebPostRequest to wait until the request is through the callback; 
		//	otherwise, we could continue until the request had been queued.
		private class WebPostRequestSyncContext
		{
			/// <summary>
			/// Each instance gets a distinct, increasing number from a static counter taken under a
			/// static lock.
			/// </summary>
			public WebPostRequestSyncContext()
			{
				lock (OrdinalGuard)
				{
					Ordinal = ++OrdinalCount;
				}
			}

			public AutoResetEvent AutoResetEvent = new AutoResetEvent(false);
			public HttpStatusCode HttpStatusCode = HttpStatusCode.PreconditionFailed;
			public WebExceptionStatus WebExceptionStatus = WebExceptionStatus.RequestCanceled;
			public string Response = string.Empty;

			static object OrdinalGuard = new object();
			static long OrdinalCount = 0;
			private long Ordinal;
		}

		/// <summary>
		/// Queues the request the same way as BeginWebPostRequest, then blocks with no time limit
		/// until OnWebPostRequestResponse has stored the result and signalled the context.
		/// </summary>
		public HttpStatusCode WebPostRequestSync(CASConnectionParams ccp,
											CASRequestType eRequestType,
											CASRequestFlags eFlags,
											string sTag,
											string sPostData,
											int nTimeout,
											bool bHttps,
											out string sResponse,
											out WebExceptionStatus eWebExceptionStatus)
		{
			WebPostRequestSyncContext oContext = new WebPostRequestSyncContext();
			BeginWebPostRequest(ccp, eRequestType, sPostData, OnWebPostRequestResponse, oContext, eFlags, sTag, nTimeout, bHttps);
			oContext.AutoResetEvent.WaitOne();
			eWebExceptionStatus = oContext.WebExceptionStatus;
			sResponse = oContext.Response;
			return oContext.HttpStatusCode;
		}

		/// <summary>
		/// Sets the shutdown flag and detaches the thread under the lock, so a second call finds no
		/// thread and only traces. It then waits up to 5000 ms for the loop to drain and exit,
		/// after which Restart may start a new thread.
		/// </summary>
		public void Shutdown()
		{
			Thread oThread = null;
			lock (m_oSync)
			{
				m_bShutdown = true;
				oThread = m_oThread;
				m_oThread = null;
				m_event.Set();
			}

			if (oThread != null)
			{
				ShoreTrace.TraceLn("Waiting for CAS request thread to finish...");
				try
				{
					if (oThread.Join(5000))
					{
						ShoreTrace.TraceLn("CAS request thread finished.");
					}
					else
					{
						ShoreTrace.TraceLn("CAS request thread did not finish in time, proceeding anyway...");
					}
				}
				catch (System.Threading.ThreadStateException x)
				{
					ShoreTrace.TraceLn("Unable to wait for CAS request thread to finish:" + x.Message);
				}
			}
			else
			{
				ShoreTrace.TraceLn("CAS request thread termination already handled.");
			}
		}
	}
}
