using System;
using System.Text;
using System.Net;
using System.IO;
using EvroTro.Tracing;
using EvroTro.CAS.Api;
using EvroTro.PCM.UCBUtils;
using Jayrock.Json;
using System.Collections.Specialized;

namespace EvroTro.PCM.UCBUtils
{
	public class CollabBridgeSession
	{
		public event CollabBridgeInfoEventHandler CollabBridgeInfoEvent;
		public delegate void CollabBridgeInfoEventHandler(object sender, CollabBridgeInfoEventArgs e);
		public class CollabBridgeInfoEventArgs : EventArgs
		{
			bool m_bSuccessful;
			string m_strExceptionMessage;
			BridgeInfo m_bridgeInfo;

			public bool Successful { get { return m_bSuccessful; } }
			public string ExceptionMessage { get { return m_strExceptionMessage; } }
			public BridgeInfo EventBridgeInfo { get { return m_bridgeInfo; } }
			public CollabBridgeInfoEventArgs(BridgeInfo bridgeInfo)
			{
				m_bSuccessful = true;
				m_bridgeInfo = bridgeInfo;
			}

			public CollabBridgeInfoEventArgs(string strExceptionMessage)
			{
				m_bSuccessful = false;
				m_strExceptionMessage = strExceptionMessage;
			}
		}

		private const int MAX_RETRY_COUNT = 5;

		private bool m_bIsUsingHttps;
		private bool m_bDoDBTriggerUpdate;
		private CollabBridgeInfo m_bridgeInfo;

		protected string m_sUCBServer = string.Empty;
		protected string m_sSMServer = string.Empty;
		protected string m_sUserID = string.Empty;
		protected string m_sUserName = string.Empty;
		protected string m_sPassword = string.Empty;
		private string m_sBrowserIP = string.Empty;
		private string m_sTicket = string.Empty;
		protected string m_sSessionID = string.Empty;
		protected string m_sSessionCookie = string.Empty;

		// Not thread safe but created per-thread.

		public CollabBridgeSession(string UCBServerName, string userID, string userName, string sTicket, string browserIP, bool bIsUsingHttps, bool bDoDBTriggerUpdate)
		{
			m_sUCBServer = UCBServerName;
			m_sUserID = userID;
			m_sUserName = userName;
			m_sBrowserIP = browserIP;
			m_bIsUsingHttps = bIsUsingHttps;
			m_sTicket = sTicket;
			m_bDoDBTriggerUpdate = bDoDBTriggerUpdate;
		}

		public void UpdateTicket(string sTicket)
		{
			m_sTicket = sTicket;
		}

		public CollabBridgeInfo BridgeInfo { get { return m_bridgeInfo; } }
		public string ServerName { get { return m_sUCBServer; } }
		public string UserID { get { return m_sUserID; } }
		public string UserName { get { return m_sUserName; } }
		public string SessionID { get { return m_sSessionID; } }
		public string SessionCookie { get { return m_sSessionCookie; } }
		public string TicketBase64 { get { return m_sTicket; } }
		public string BrowserIP { get { return m_sBrowserIP; } }
		/// <summary>
		/// Uses the PCM's UCBServer when making the post.
		/// </summary>
		/// <param name="sPostData"></param>
		/// <returns></returns>
		public HttpWebResponse MakePostRequest(string sPostData)
		{
			return MakePostRequest(m_sUCBServer, m_sSessionCookie, sPostData);
		}

		/// <summary>
		/// Make the post connection for all out requests, uses coll attrCode
		/// for all requests.
		/// </summary>
		/// <param name="sServer">Server to connect to, if null or empty an ArgumentException is thrown.</param>
		/// <param name="sCookie">Cookie to send in the header, if null or empty no cookie is included.</param>
		/// <param name="sPostData">The JSON data to be sent to the server. If null or empty an ArgumentException is thrown.</param>
		/// <returns>The HttpWebResponse created by the MakePost.</returns>
		public HttpWebResponse MakePostRequest(string sServer, string sCookie, string sPostData)
		{
			ShoreTrace.TraceLn(string.Format("MakePostRequest: server={0} PostData length={1}", 
				sServer, sPostData == null ? 0 : sPostData.Length));
			if (string.IsNullOrEmpty(sServer))
			{
				throw new ArgumentException("sServer: " + sServer);
			}
			if (string.IsNullOrEmpty(sPostData))
			{
				throw new ArgumentException("sPostData: " + sPostData);
			}

			byte[] buf = (new UTF8Encoding()).GetBytes(sPostData);
			// do not add leading or trailing space
			sServer = sServer.Trim();
            string url = string.Format("{0}://" + sServer + "/teleconf/pcm_access.php", m_bIsUsingHttps ? "https" : "http");
			ShoreTrace.TraceLn("MakePostRequest: " + url);
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			try
			{
                // disables Higher Max error
                ServicePointManager.Expect100Continue = false;
				request.Method = "POST";
				request.Proxy = null;
				if (!string.IsNullOrEmpty(sCookie))
				{
					request.Headers.Add("Cookie", sCookie);
				}
				request.ContentType = "application/x-www-form-urlencoded";
				request.ContentLength = buf.Length;
				using (Stream stream = request.GetRequestStream())
				{
					stream.Write(buf, 0, buf.Length);
					stream.Flush();
					stream.Close();
				}

				return request.GetResponse() as HttpWebResponse;

			}
			catch (WebException webEx)
			{
				HttpWebResponse webResponse = webEx.Response as HttpWebResponse;
				ShoreTrace.TraceLn("WebException: " + webEx.Message + " status=" + webEx.Status + " http error: " +
					(webResponse != null ? webResponse.StatusCode.ToString() : string.Empty));
				throw new UCBException(webEx.Message);
			}
			catch(Exception exc)
			{
				throw new UCBException(exc.Message);
			}
		}

		public void GetAsyncBridgeInfo()
		{
			PostAsyncRequest(CollabBridgeRequests.GetBridgeInfoString());
		}

		/// <summary>
		/// Uses the PCM's UCBServer when making the post.
		/// </summary>
		/// <param name="sPostData"></param>
		private void PostAsyncRequest(string sPostData)
		{
			PostAsyncRequest(m_sUCBServer, m_sSessionCookie, sPostData);
		}

		/// <summary>
		/// Make the post connection for all out requests, uses coll attrCode
		/// for all requests.
		/// </summary>
		/// <param name="sServer">Server to connect to, if null or empty an ArgumentException is thrown.</param>
		/// <param name="sCookie">Cookie to send in the header, if null or empty no cookie is included.</param>
		/// <param name="sPostData">The JSON data to be sent to the server. If null or empty an ArgumentException is thrown.</param>
		private void PostAsyncRequest(string sServer, string sCookie, string sPostData)
		{
			ShoreTrace.TraceLn(String.Format("[CollabBridgeSession]PostAsyncRequest: server={0} PostData=|{1}|",
				sServer, sPostData));
			if (string.IsNullOrEmpty(sServer))
			{
				throw new ArgumentException("sServer: " + sServer);
			}
			if (string.IsNullOrEmpty(sPostData))
			{
				throw new ArgumentException("sPostData: " + sPostData);
			}

			try {
				sServer = sServer.Trim();
				// disables Higher Max error
				ServicePointManager.Expect100Continue = false;
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(
                    string.Format("{0}://"+sServer + "/teleconf/pcm_access.php",
                    m_bIsUsingHttps ? "https" : "http"));
				request.Method = "POST";
				request.Proxy = null;
				if (!string.IsNullOrEmpty(sCookie))
				{
					request.Headers.Add("Cookie", sCookie);
				}
				request.ContentType = "application/x-www-form-urlencoded";
				request.ContentLength = Encoding.UTF8.GetByteCount(sPostData);

				// Start the asynchronous operation.
				request.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), new object[] { request, sPostData });

			} catch (Exception exc)
			{				
				if (CollabBridgeInfoEvent != null)
				{
					// notify that there was an error.
					CollabBridgeInfoEvent(this, new CollabBridgeInfoEventArgs(exc.Message));
				}
				else
				{
					throw new UCBException(exc.Message);
				}
			}
		}

		private void GetRequestStreamCallback(IAsyncResult asynchronousResult)
		{
			try
			{
				// Get the results of the request
				object[] state = (object[])(asynchronousResult.AsyncState);
				HttpWebRequest request = (HttpWebRequest)state[0];

				// End the operation.
				Stream postStream = request.EndGetRequestStream(asynchronousResult);

				byte[] buf = (new UTF8Encoding()).GetBytes((string)state[1]);
				postStream.Write(buf, 0, buf.Length);
				postStream.Close();

				// Start the asynchronous operation; the post data goes along, so the response is read for what was asked.
				request.BeginGetResponse(new AsyncCallback(GetResponseCallback), state);
			}
			catch (Exception exc)
			{
				if (CollabBridgeInfoEvent != null)
				{
					// notify that there was an error.
					CollabBridgeInfoEvent(this, new CollabBridgeInfoEventArgs(exc.Message));
				}
				else
				{
					throw new UCBException(exc.Message);
				}
			}
		}

		private void GetResponseCallback(IAsyncResult asynchronousResult)
		{
			try
			{
				// Get the results of the request
				object[] state = (object[])(asynchronousResult.AsyncState);
				HttpWebRequest request = (HttpWebRequest)state[0];

				// End the operation.
				HttpWebResponse response = request.EndGetResponse(asynchronousResult) as HttpWebResponse;
				Stream streamResponse = response.GetResponseStream();
				StreamReader streamRead = new StreamReader(streamResponse);
				string sJSON = streamRead.ReadToEnd();
				streamResponse.Close();
				streamRead.Close();

				// throwsa UCBException is the response is an error
				UCBException.VerifyResponse(response);

				response.Close();

				JsonObject jmh = JsonUtilities.ParseJsonObject(sJSON);
				UCBException.VerifyCode(GetJSONResponseCode(jmh));

				// Only the bridge info request's response holds bridge info; another request (a delete) ends here.
				if ((string)state[1] != CollabBridgeRequests.GetBridgeInfoString())
				{
					return;
				}

				BridgeInfo tempBridgeInfo = new BridgeInfo();
				tempBridgeInfo.Extension = jmh["global-ucb-dn"] as string;
				tempBridgeInfo.ExternalNo = jmh["global-external-number"] as string;
				tempBridgeInfo.Info = jmh["global-additional-info"] as string;
				tempBridgeInfo.SysTestPage = jmh["systestpage-url"] as string;
				tempBridgeInfo.SSOURL = jmh["ucb-sso-url"] as string;
				tempBridgeInfo.EnableWeb = Convert.ToBoolean(jmh["enable-web"]);
				tempBridgeInfo.IsMultitenant = UCBUtils.JBool(jmh, "is-multitenant", true);

				// default to open conference if nothing is sent from 
				// the server.
				string type = jmh["default-mtg-type"] as string;
				if (string.IsNullOrEmpty(type))
				{
					tempBridgeInfo.DefaultMeetingType = MeetingItem.MeetingType.Open;
				}
				else
				{
					UCBUtils.Trim(ref type);
					type = type.ToLowerInvariant();
					switch (type)
					{
						case "normal":
							tempBridgeInfo.DefaultMeetingType = MeetingItem.MeetingType.Normal;
							break;
						case "panel":
							tempBridgeInfo.DefaultMeetingType = MeetingItem.MeetingType.Panel;
							break;
						default:
							tempBridgeInfo.DefaultMeetingType = MeetingItem.MeetingType.Open;
							break;
					}
				}

				// trim strings as we want a clean field.
				UCBUtils.Trim(ref tempBridgeInfo.Extension);
				UCBUtils.Trim(ref tempBridgeInfo.ExternalNo);
				UCBUtils.Trim(ref tempBridgeInfo.Info);
				UCBUtils.Trim(ref tempBridgeInfo.SysTestPage);
				UCBUtils.Trim(ref tempBridgeInfo.SSOURL);

				// m_bridgeInfo is now populated with the server data.. provide an event to the UCBSession for saving.

				if (CollabBridgeInfoEvent != null)
				{
					// nofify with the event.
					CollabBridgeInfoEvent(this, new CollabBridgeInfoEventArgs(tempBridgeInfo));
				}

			}
			catch (Exception exc)
			{
				if (CollabBridgeInfoEvent != null)
				{
					// notify that there was an error.
					CollabBridgeInfoEvent(this, new CollabBridgeInfoEventArgs(exc.Message));
				}
				else
				{
					throw new UCBException(exc.Message);
				}
			}
		}

		public static string GetResponseData(HttpWebResponse response)
		{
			string responseBody = string.Empty;
			Stream rspStream = response.GetResponseStream();
			if (rspStream != null)
			{
				StreamReader sr = new StreamReader(rspStream, Encoding.UTF8);
				responseBody = sr.ReadToEnd();
				sr.Close();
			}
			ShoreTrace.TraceLn(string.Format("GetResponseData returning: |{0}|", responseBody));

			// write resulting data out to a file
			UCBUtils.Log(responseBody);

			return responseBody;
		}

		private static int GetJSONResponseCode(JsonObject jmh)
		{
			int jsonResponseCode = -1;

			if (jmh != null && jmh.Contains("response"))
			{
				jsonResponseCode = ((JsonNumber) jmh["response"]).ToInt32();
			}

			return jsonResponseCode;
		}

		public HttpStatusCode DoLoginEx()
		{
			// Create the post data for the login request with the ticket
			string sPostData = CollabBridgeRequests.GetLoginStringEx(this);
			HttpStatusCode httpResponse = HttpStatusCode.BadRequest;
			// Send the post data.
			ShoreTrace.TraceLn("[CollabBridgeSession]DoLogin: sending login request");
			using (HttpWebResponse response = MakePostRequest(m_sUCBServer, null, sPostData))
			{
				//throws a UCBException is the response is an error
				UCBException.VerifyResponse(response);

				// catch off the expected login response.
				httpResponse = response.StatusCode;

				// Get the response body from the response stream.
				string jData = GetResponseData(response);

				// Grab the session cookie from the Headers
				string[] setCookie = response.Headers.GetValues("Set-Cookie");
				if (setCookie != null && setCookie.Length > 0)
				{
					m_sSessionCookie = setCookie[0];
				}
				else
				{
					m_sSessionCookie = string.Empty;
				}

				JsonObject jmh = JsonUtilities.ParseJsonObject(jData);
				UCBException.VerifyCode(GetJSONResponseCode(jmh));

				if (jmh.Contains("session-id"))
				{
					m_sSessionID = jmh["session-id"].ToString();
				}
				else
				{
					m_sSessionID = string.Empty;
				}

				response.Close();
			}
            return httpResponse;
		}

		public void DoLogout()
		{
			using (HttpWebResponse response = MakePostRequest(CollabBridgeRequests.GetLogoutString()))
			{
				//throws a UCBException is the response is an error
				UCBException.VerifyResponse(response);
				response.Close();
			}
		}

		/// <summary>
		/// Handles the command, including retrying the command with a call to DoLoginEx if the
		/// response code is UCBNotLogged in.
		/// </summary>
		/// <returns>The HTTP status code of the last response.</returns>
		public HttpStatusCode DoMakeMeConference()
		{
			HttpStatusCode httpResponse = HttpStatusCode.BadRequest;
			bool doRetry = false;
			int retryCount = 0;
			// if we retried and the error is still returned, then it is a failure.
			do
			{
				try
				{
					doRetry = false;
					// Create the post data for make-me request with the URL and data
					string sPostData = CollabBridgeRequests.GetMakeMeConfString();

					// Send the post data.
					using (HttpWebResponse response = MakePostRequest(sPostData))
					if (response != null)
					{
						httpResponse = response.StatusCode;
						if (httpResponse == HttpStatusCode.OK)
						{
							JsonObject jmh = JsonUtilities.ParseJsonObject(GetResponseData(response));
							UCBException.VerifyCode(GetJSONResponseCode(jmh));

							if (GetJSONResponseCode(jmh) >= 0)
							{
								string meetingID = string.Empty;
								string leaderURL = string.Empty;
								string participantURL = string.Empty;

								String[] pNamesJSON = jmh.Names;
								for (int i = 0; i < pNamesJSON.Length; i++)
								{
									switch (pNamesJSON[i])
									{
										case "mtg-id":
											meetingID = jmh["mtg-id"].ToString();
											break;
										case "leader-url":
											leaderURL = jmh["leader-url"].ToString();
											break;
										case "participant-url":
											participantURL = jmh["participant-url"].ToString();
											break;
									}
								}

								if (!string.IsNullOrEmpty(meetingID))
								{
									m_bridgeInfo = new CollabBridgeInfo(meetingID, leaderURL, participantURL);
								}
							}
						}
						response.Close();
					}
				}
				catch (UCBNotLoggedInException)
				{
					if (retryCount == 0)
					{
						DoLoginEx();
					}
					doRetry = true;
					retryCount++;
					if (retryCount >= MAX_RETRY_COUNT)
					{
						throw;
					}

					ShoreTrace.TraceLn(String.Format("Not logged in resending command... retry {0}/{1}",
						retryCount, MAX_RETRY_COUNT));
				}
			} while (doRetry && retryCount < MAX_RETRY_COUNT);
			return httpResponse;
		}

		public void CreateOutlookConference(ref MeetingItem mtg)
		{
			bool doRetry = false;
			int retryCount = 0;
			// if we retried and the error is still returned, then it is a failure.
			do
			{
				try
				{
					doRetry = false;
					// Send the post data.
					using (HttpWebResponse response = MakePostRequest(mtg.ToJSONStringCreate()))
					{
						string s = GetResponseData(response);
						ShoreTrace.TraceLn("CreateOutlookConference - Response: " + s);

						JsonObject jmh = JsonUtilities.ParseJsonObject(s);
						UCBException.VerifyCode(GetJSONResponseCode(jmh));

						mtg.MeetingId = jmh["mtg-id"] as string;
						mtg.LeaderCode = jmh["leader-code"] as string;
						mtg.LeaderURL = jmh["leader-url"] as string;
						mtg.ParticipantCode = jmh["participant-code"] as string;
						mtg.ParticipantURL = jmh["participant-url"] as string;
						mtg.LocalDialIn = jmh["local-dial-in"] as string;

						response.Close();
					}
				}
				catch (UCBNotLoggedInException)
				{
					if (retryCount == 0)
					{
						DoLoginEx();
					}
					doRetry = true;
					retryCount++;
					if (retryCount >= MAX_RETRY_COUNT)
					{
						throw;
					}

					ShoreTrace.TraceLn(String.Format("Not logged in resending command... retry {0}/{1}",
						retryCount, MAX_RETRY_COUNT));
				}
			} while (doRetry && retryCount < MAX_RETRY_COUNT);

			do
			{
				try
				{
					doRetry = false;
					// Don't need to send any info, just receive the info
					using (HttpWebResponse response = MakePostRequest("{\"message\": \"get-bridge-info\"}"))
					{
						string s = GetResponseData(response);
						ShoreTrace.TraceLn("get-bridge-info - Response: " + s);

						JsonObject jmh = JsonUtilities.ParseJsonObject(s);
						UCBException.VerifyCode(GetJSONResponseCode(jmh));

						if (string.IsNullOrWhiteSpace(mtg.LocalDialIn))
						{
							mtg.LocalDialIn = jmh["global-external-number"] as string;
						}
						mtg.dialInExtension = jmh["global-ucb-dn"] as string;
						mtg.additionalCallingInfo = jmh["global-additional-info"] as string;
						response.Close();
					}
				}
				catch (UCBNotLoggedInException)
				{
					if (retryCount == 0)
					{
						DoLoginEx();
					}
					doRetry = true;
					retryCount++;
					if (retryCount >= MAX_RETRY_COUNT)
					{
						throw;
					}

					ShoreTrace.TraceLn(String.Format("Not logged in resending command... retry {0}/{1}",
						retryCount, MAX_RETRY_COUNT));
				}
			} while (doRetry && retryCount < MAX_RETRY_COUNT);
		}

		public static string attachArgumentsToUrl(string url, NameValueCollection nvc)
		{
			string ret = null;
			if (url != null)
			{
				StringBuilder sb = new StringBuilder();
				bool first = true;
				// Check to see if the URL also includes arguments.
				// if it does, make this part of the argument list not a new.
				// ie http://localhost:81/qc/qc.aspx?session-id=blah vs  http://localhost:81/qc
				if (url.Contains("?"))
				{
					first = false;
				}
				else
				{
					sb.Append("?");
				}

				foreach (string key in nvc.AllKeys)
				{
					foreach (string v in nvc.GetValues(key))
					{
						if (!first)
							sb.Append("&");

						sb.AppendFormat("{0}={1}", key, Uri.EscapeDataString(v));
						first = false;
					}
				}
				ret = url + sb.ToString();
			}

			return ret;
		}

		/// <summary>
		/// Does the update as well as it does the get-bridge-info for the update since we may have
		/// changed the dial in number and data.
		/// 
		/// Handles the command, including retrying the command with a call to DoLoginEx if the
		/// response code is UCBNotLogged in.
		/// </summary>
		public void UpdateOutlookConference(ref MeetingItem mtg)
		{
			bool doRetry = false;
			int retryCount = 0;
			// if we retried and the error is still returned, then it is a failure.
			do
			{
				try
				{
					doRetry = false;
					// Create the post data for outlook-item request with the URL and data
					string sPostData = mtg.ToJSONStringUpdate(m_bDoDBTriggerUpdate);

					// Send the post data.
					using (HttpWebResponse response = MakePostRequest(sPostData))
					{
						string s = GetResponseData(response);
						ShoreTrace.TraceLn("UpdateOutlookConference - Response: " + s);

						UCBException.VerifyResponse(response);

						JsonObject jmh = JsonUtilities.ParseJsonObject(s);
						UCBException.VerifyCode(GetJSONResponseCode(jmh));

						mtg.LeaderURL = jmh["leader-url"] as string;
						mtg.ParticipantURL = jmh["participant-url"] as string;

						// Attach the mtg.MeetingPassword to the leader URL and Participant URL so that
						// the UCB web server will create a meeting with a password guard
						if (!string.IsNullOrEmpty(mtg.MeetingPassword))
						{
							NameValueCollection nvc = new NameValueCollection();
							nvc.Add("pass",mtg.MeetingPassword);
							mtg.ParticipantURL = attachArgumentsToUrl(mtg.ParticipantURL, nvc);
							mtg.LeaderURL = attachArgumentsToUrl(mtg.LeaderURL, nvc);
						}
						response.Close();
					}
				}
				catch (UCBNotLoggedInException)
				{
					if (retryCount == 0)
					{
						DoLoginEx();
					}
					doRetry = true;
					retryCount++;
					if (retryCount >= MAX_RETRY_COUNT)
					{
						throw;
					}

					ShoreTrace.TraceLn(String.Format("Not logged in resending command... retry {0}/{1}",
						retryCount, MAX_RETRY_COUNT));
				}
			} while (doRetry && retryCount < MAX_RETRY_COUNT);
		}

		/// <summary>
		/// Handles the command, including retrying the command with a call to DoLoginEx if the
		/// response code is UCBNotLogged in.
		/// </summary>
		public void RemoveOutlookConference(ref MeetingItem mtg)
		{
			bool doRetry = false;
			int retryCount = 0;
			// if we retried and the error is still returned, then it is a failure.
			do
			{
				try
				{
					doRetry = false;
					// Get the JSON request to remove a meeting
					string sPostData = CollabBridgeRequests.ToJSONStringDelete(mtg.MeetingId, m_bDoDBTriggerUpdate);

					// Send the post data.
					using (HttpWebResponse response = MakePostRequest(sPostData))
					{
						string s = GetResponseData(response);
						ShoreTrace.TraceLn("RemoveOutlookConference - Response: " + s);

						//throws a UCBException is the response is an error
						UCBException.VerifyResponse(response);

						UCBException.VerifyCode(GetJSONResponseCode(JsonUtilities.ParseJsonObject(s)));

						// blank out data as MeetingId no longer exists.
						mtg.MeetingId = null;
						mtg.LeaderCode = null;
						mtg.LeaderURL = null;
						mtg.ParticipantCode = null;
						mtg.ParticipantURL = null;
						mtg.LocalDialIn = null;

						response.Close();
					}
				}
				catch (UCBNotLoggedInException)
				{
					if (retryCount == 0)
					{
						DoLoginEx();
					}
					doRetry = true;
					retryCount++;
					if (retryCount >= MAX_RETRY_COUNT)
					{
						throw;
					}

					ShoreTrace.TraceLn(String.Format("Not logged in resending command... retry {0}/{1}",
						retryCount, MAX_RETRY_COUNT));
				}
			} while (doRetry && retryCount < MAX_RETRY_COUNT);	
		}

		public void RemoveInstantConferenceAsync(string MeetingId)
		{
			// Get the JSON request to remove a meeting
			string sPostData = CollabBridgeRequests.ToJSONStringDelete(MeetingId,m_bDoDBTriggerUpdate);

			// Send the post data.
			PostAsyncRequest(sPostData);
		}

		/// <summary>
		/// Handles the command, including retrying the command with a call to DoLoginEx if the
		/// response code is UCBNotLogged in.
		/// </summary>
		/// <returns>The bridge info read from the server.</returns>		
		public BridgeInfo GetBridgeInfo()
		{
			bool doRetry = false;
			int retryCount = 0;
			BridgeInfo tempBridgeInfo = new BridgeInfo();
			// if we retried and the error is still returned, then it is a failure.
			do
			{
				try
				{
					doRetry = false;
					using (HttpWebResponse response = MakePostRequest(CollabBridgeRequests.GetBridgeInfoString()))
					{						
						string s = GetResponseData(response);
						ShoreTrace.TraceLn("GetBridgeInfo - Response: " + s);

						//throws a UCBException is the response is an error
						UCBException.VerifyResponse(response);

						JsonObject jmh = JsonUtilities.ParseJsonObject(s);
						UCBException.VerifyCode(GetJSONResponseCode(jmh));										

						tempBridgeInfo.Extension = jmh["global-ucb-dn"] as string;
						tempBridgeInfo.ExternalNo = jmh["global-external-number"] as string;
						tempBridgeInfo.Info = jmh["global-additional-info"] as string;
						tempBridgeInfo.SysTestPage = jmh["systestpage-url"] as string;					
						tempBridgeInfo.SSOURL = jmh["ucb-sso-url"] as string;
						tempBridgeInfo.ParticipantCodeEnabled = UCBUtils.JBool(jmh, "enable-custom-attendee-code", true);
						tempBridgeInfo.LeaderCodeEnabled = UCBUtils.JBool(jmh, "enable-custom-host-code", true);
						tempBridgeInfo.ClusterPrefixLength = UCBUtils.JInt(jmh, "cluster-prefix-length", 0);
					    tempBridgeInfo.MinAccessCodeLength = UCBUtils.JInt(jmh, "min-access-code-length", 4) + 
                            tempBridgeInfo.ClusterPrefixLength;
						tempBridgeInfo.MaxAccessCodeLength = UCBUtils.JInt(jmh, "max-access-code-length", 7) +
							tempBridgeInfo.ClusterPrefixLength;
						tempBridgeInfo.IsMultitenant = UCBUtils.JBool(jmh, "is-multitenant", true);
						tempBridgeInfo.EnableWeb = Convert.ToBoolean(jmh["enable-web"]);
					
						// default to panel conference if nothing is sent from 
						// the server.
						string type = jmh["default-mtg-type"] as string;
						if (string.IsNullOrEmpty(type))
						{
							tempBridgeInfo.DefaultMeetingType = MeetingItem.MeetingType.Panel;
						}
						else
						{
							UCBUtils.Trim(ref type);
							type = type.ToLowerInvariant();
							switch (type)
							{
								case "normal":
									tempBridgeInfo.DefaultMeetingType = MeetingItem.MeetingType.Normal;
									break;
								case "panel":
									tempBridgeInfo.DefaultMeetingType = MeetingItem.MeetingType.Panel;
									break;
								default:
									tempBridgeInfo.DefaultMeetingType = MeetingItem.MeetingType.Open;
									break;
							}
						}

						// UCB 3.1 doesn't return the type, default to Panel
						tempBridgeInfo.DefaultMeetingType = MeetingItem.MeetingType.Panel;

						// trim strings as we want a clean field.
						UCBUtils.Trim(ref tempBridgeInfo.Extension);
						UCBUtils.Trim(ref tempBridgeInfo.ExternalNo);
						UCBUtils.Trim(ref tempBridgeInfo.Info);
						UCBUtils.Trim(ref tempBridgeInfo.SysTestPage);
						UCBUtils.Trim(ref tempBridgeInfo.SSOURL);

						response.Close();
					}
				}
				catch (UCBNotLoggedInException)
				{
					if (retryCount == 0)
					{
						DoLoginEx();						
					}
					doRetry = true;
					retryCount++;
					if (retryCount >= MAX_RETRY_COUNT)
					{
						throw;
					}

					ShoreTrace.TraceLn(String.Format("Not logged in resending command... retry {0}/{1}",
						retryCount, MAX_RETRY_COUNT));
				}
			} while (doRetry && retryCount < MAX_RETRY_COUNT);

			return tempBridgeInfo;
		}
				
		/// <summary>
		/// Generates the common portions of the attendee URL.
		/// </summary>
		/// <returns></returns>
		public string GetParticipantURLParams()
		{
			return GetParticipantURLParams(null); // no CallBackNumber available.
		}

		/// <summary>
		/// Generates URL params for the participant URL
		/// </summary>
		/// <param name="mtg">Take the callback number from this MeetingItem if it isn't null.</param>
		/// <returns>The URL params part of the the url of the Participant URL.</returns>
		public string GetParticipantURLParams(MeetingItem mtg)
		{
			StringBuilder urlAppend = new StringBuilder();
			if (!string.IsNullOrEmpty(m_sUserID))
			{
				urlAppend.Append(string.Format("user-id={0}&", Uri.EscapeDataString(m_sUserID)));
			}
			if (!string.IsNullOrEmpty(m_sUserName))
			{
				urlAppend.Append(string.Format("user-name={0}&", Uri.EscapeDataString(m_sUserName)));
			}
			urlAppend.Append("vpresent=1&");
			if (mtg != null && !string.IsNullOrEmpty(mtg.CallbackNumber))
			{
				urlAppend.Append(string.Format("callme={0}&", Uri.EscapeDataString(mtg.CallbackNumber)));
			}
			return urlAppend.ToString();
		}

		/// <summary>
		/// Generates the params portion of the moderator/conductor url.
		/// </summary>
		/// <returns>The common params in a URL format.</returns>
		public string GetLeaderURLParams()
		{
			return GetLeaderURLParams(null);
		}

		/// <summary>
		/// Generates the params portion of the moderator/conductor url.
		/// </summary>
		/// <param name="mtg">Take the callback number from this MeetingItem if it isn't null.</param>
		/// <returns>The common params in a URL format.</returns>
		public string GetLeaderURLParams(MeetingItem mtg)
		{
			StringBuilder urlAppend = new StringBuilder();
			if (!string.IsNullOrEmpty(TicketBase64))
			{
				urlAppend.Append(string.Format("session-id={0}&", Uri.EscapeDataString(TicketBase64)));
			}
			if (!string.IsNullOrEmpty(m_sBrowserIP))
			{
				urlAppend.Append(string.Format("browser-ip={0}&", Uri.EscapeDataString(m_sBrowserIP)));
			}
			urlAppend.Append(GetParticipantURLParams(mtg));
			return urlAppend.ToString();
		}
	} // end of CollabBridgeSession
}
