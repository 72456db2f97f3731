/*
 * Adapts an IServerAdapter interface onto a CollabBridgeSession through one lazily created
 * instance. Initialize must run first, because it creates the session that every other call uses.
 * Login performs the session login, then fetches and caches the bridge info the first time. The
 * bridge-info properties start that login on their first read if nothing is cached yet. Logout
 * clears the session but keeps the cached info, and UpdateBridgeInfo replaces the cache.
 */
using System;
using System.Web;

using EvroTro.PCM.UCBUtils;

namespace UCBAddIn
{
	internal class UCBServerAdapter : IServerAdapter
	{
		static private UCBServerAdapter _adapter = null;

        /// <summary>
        /// Constant appended to the hashed input in GetLeaderURLParams, so the join key depends on
        /// it as well as on the meeting and user.
        /// </summary>
        static private string _sKey = "<JOIN_KEY_SALT>";

        private CollabBridgeSession _session;
		/// <summary>
		/// Cached bridge info. It stays empty until Login or UpdateBridgeInfo fills it.
		/// </summary>
		private BridgeInfo? _info;
		static public IServerAdapter Instance
		{
			get
			{
				if(_adapter == null)
				{
					_adapter = new UCBServerAdapter();
				}
				return _adapter; 
			}
		}

		/// <summary>
		/// A first read calls Login, which relies on Initialize having created the session. If the
		/// value is still empty afterwards, callers that use .Value throw
		/// InvalidOperationException.
		/// </summary>
		private BridgeInfo? Info
		{
			get
			{
				if(!_info.HasValue)
				{
					Login();
				}

				return _info;
			}
		}

		
		private UCBServerAdapter()
		{
			_session = null;
			_info = null;
		}

		/// <summary>
		/// Replaces any existing session. The ticket is logged as "***", and the last argument is
		/// the inverse of the Exchange-enabled registry flag.
		/// </summary>
		public void Initialize(string UCBServer, string userID, string userName, string sTicketBase64, string casServerIP, string browserIP, bool bHttps)
		{
				Utils.Log(String.Format("Initializing UCBServerAdapter: {0}, {1}, {2}, {3}, {4}, {5}, https={6}, dbtrigger={7}", 
					UCBServer, userID, userName, "***", casServerIP, browserIP, bHttps, !RegistryData.IsExchangeEnabled));

				_session = new CollabBridgeSession(UCBServer, userID, userName, sTicketBase64, browserIP, bHttps, !RegistryData.IsExchangeEnabled);
		}
        public void UpdateTicket(string sTicketBase64)
        {
            if (_session!=null)
            {
                _session.UpdateTicket(sTicketBase64);
            }
        }

		/// <summary>
		/// Failures are logged and rethrown to the caller. Bridge info is fetched only when none is
		/// cached. Its default meeting type overrides the local default unless the defaults were
		/// read from the registry.
		/// </summary>
		public void Login()
		{
			Utils.Log("Logging in...");
			try
			{
				_session.DoLoginEx();
				if (!_info.HasValue)
				{
					_info = _session.GetBridgeInfo();
					if (!Utils.Defaults.ReadFromRegistry)
					{
						Utils.Defaults.MeetingType = _info.Value.DefaultMeetingType;
					}
				}
			}
			catch (Exception e)
			{
				Utils.Log(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Logout errors are logged and swallowed, and the session is cleared either way, so
		/// Initialize is needed again before any call that uses the session.
		/// </summary>
		public void Logout()
		{
			Utils.Log("Logging out...");
			try
			{
				_session.DoLogout();
			}
			catch (Exception e)
			{
				Utils.Log(e.Message);
			}
			_session = null;
		}

		public void AddMeeting(ref MeetingItem mtg)
		{
			Utils.Log(String.Format("Adding meeting on: {0}, duration: {1}, recurring: {2}", mtg.Start.ToString("G"), mtg.Duration, mtg.IsRecurring ? "yes" : "no"));

			_session.CreateOutlookConference(ref mtg);

			Utils.Log(String.Format("Created meeting {0}",mtg.MeetingId));
		}

		public void RemoveMeeting(ref MeetingItem mtg)
		{
			Utils.Log(String.Format("Removing meeting {0}", mtg.MeetingId));
			_session.RemoveOutlookConference(ref mtg);
		}

		public void UpdateMeeting(ref MeetingItem mtg)
		{
			Utils.Log(String.Format("Modifying meeting {0}.", mtg.MeetingId));
			_session.UpdateOutlookConference(ref mtg);
		}

		/// <summary>
		/// Unlike Login, this refetches even when info is already cached. Without a session it only
		/// logs.
		/// </summary>
		public void UpdateBridgeInfo()
		{
            if (_session!=null)
            {
                _info = _session.GetBridgeInfo();
            }
            else
            {
                Utils.Log("UpdateBridgeInfo - _session is NULL");
            }
		}

		/// <summary>
		/// The key is the URL-escaped MD5 hash of the meeting id, the lowercased user id and the
		/// constant. It is added as session-id only when the server's parameters lack one, and it
		/// is always added as outlookjoinkey. Each pair ends with "&amp;". The log line masks the
		/// key.
		/// </summary>
		public string GetLeaderURLParams(MeetingItem mtg)
		{
			string url= _session.GetLeaderURLParams(mtg);
            string key = Uri.EscapeDataString(EvroTro.PCM.UCBUtils.UCBUtils.GetMD5Hash(mtg.MeetingId + _session.UserID.ToLower() + _sKey));

           
            if (!url.Contains("session-id"))
            {
                url+= String.Format("session-id={0}&", key);
            }
            url += String.Format("outlookjoinkey={0}&", key);

            Utils.Log(String.Format("LeaderURL : {0}.", string.IsNullOrEmpty(key) ? url : url.Replace(key, "***")));
			return url;
		}

		public string GetParticipantURLParams(MeetingItem mtg)
		{
			string url= _session.GetParticipantURLParams(mtg);

            Utils.Log(String.Format("ParticipantURL : {0}.", url));
			return url;
		}

		/// <summary>
		/// This getter and those below read the cached bridge info, so the first read of any of
		/// them may trigger a login.
		/// </summary>
		public string UCBSysTestPage
		{
			get
			{
				return Info.Value.SysTestPage;
			}
		}

		public string UCBExternalNo
		{
			get
			{
				return Info.Value.ExternalNo;
			}
		}

		public string UCBInfo
		{
			get
			{
				return Info.Value.Info;
			}
		}

		public string UCBExtension
		{
			get
			{
				return Info.Value.Extension;
			}
		}

		public bool UCBEnableWeb
		{
			get
			{
				return Info.Value.EnableWeb;
			}
		}

		public bool LeaderCodeEnabled
		{
			get
			{
				return Info.Value.LeaderCodeEnabled;
			}
		}

		public bool ParticipantCodeEnabled
		{
			get
			{
				return Info.Value.ParticipantCodeEnabled;
			}
		}

        public int MinAccessCodeLength
        {
            get
            {
                return Info.Value.MinAccessCodeLength;
            }
        }

        public int MaxAccessCodeLength
        {
            get
            {
                return Info.Value.MaxAccessCodeLength;
            }
        }

        public int ClusterPrefixLength
        {
            get
            {
                return Info.Value.ClusterPrefixLength;
            }
        }

        public bool IsMultitenant
        {
            get
            {
                return Info.Value.IsMultitenant;
            }
        }


	}

}
