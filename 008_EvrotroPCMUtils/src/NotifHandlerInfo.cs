/*
 * Holds one notification handler's settings. The constructor with arguments fills every field
 * once, and read-only properties expose them, so an instance cannot be changed after construction.
 */
namespace EvroTro.PCM.Utils
{
	/// \brief Information about a notification handler to configure and display to the user.
	/// \ingroup PCMUtils
	public class NotifHandlerInfo
	{
		/// \brief Default constructor.
		public NotifHandlerInfo()
		{			
		}

		/// \brief Constructor with arguments.
		/// Useful for creating the default.
		public NotifHandlerInfo( MessageType eNotifWhen, EmailNotifyType eNotifEMail, bool bMarkHeard, 
								 bool bNotifPager, int nRetryCount, int nRetryIntervalMins, 
								 string strMessage, string strPhoneNumber, string strUser, string strEmailAddress )
		{
			// Arguments are stored as given with no checks, so a null string here replaces the
			// empty-string default of its field.
			m_eNotifWhen = eNotifWhen;
			m_eNotifEMail = eNotifEMail;
			m_bMarkHeard = bMarkHeard;
			m_bNotifPager = bNotifPager;
			m_nRetryCount = nRetryCount;
			m_nRetryIntervalMins = nRetryIntervalMins;
			m_strMessage = strMessage;
			m_strPhoneNumber = strPhoneNumber;
			m_strUser = strUser;
			m_strEmailAddress = strEmailAddress;
		}

		/// <summary>
		/// After the default constructor, the enum fields hold the value 0 of their types, the
		/// bools are false and the ints are 0.
		/// </summary>
		private MessageType m_eNotifWhen;
		private EmailNotifyType m_eNotifEMail;
		private bool m_bMarkHeard;
		private bool m_bNotifPager;
		/// <summary>
		/// The retry count and the interval in minutes accept any int, including zero or negative
		/// values.
		/// </summary>
		private int m_nRetryCount;
		private int m_nRetryIntervalMins;
		/// <summary>
		/// Empty initial strings make a default-constructed instance return empty text rather than
		/// null.
		/// </summary>
		private string m_strMessage = "";
		private string m_strPhoneNumber = "";
		private string m_strUser = "";
		private string m_strEmailAddress = "";

		public MessageType  NotifWhen { get { return m_eNotifWhen; } }
		public EmailNotifyType     NotifEMail { get { return m_eNotifEMail; } }
		public bool         MarkHeard { get { return m_bMarkHeard; } }
		public bool         NotifPager { get { return m_bNotifPager; } }
		public int          RetryCount { get { return m_nRetryCount; } }
		public int          RetryIntervalMins { get { return m_nRetryIntervalMins; } }
		public string       Message { get { return m_strMessage; } }
		public string       PhoneNumber { get { return m_strPhoneNumber; } }
		public string       User { get { return m_strUser; } }
		public string       EmailAddress { get { return m_strEmailAddress; } }
	}
}
