using System.Text;



namespace EvroTro.CAS.Api.Config

{
	/// <summary>

	/// Button definitions are read from the ConfigMgr (via SDK calls - this requires that the mailbox number is programmed in Tapi.ini) 

	/// and organized in CAS.Api.BBSdkLink...

	/// </summary>

	/// <remarks>

	/// I got the phone and button modes from Cubeinterface.h

	/// </remarks>

	public class ProgButtons

	{

		// Enums

		/// <summary>

		/// Call Handling Mode

		/// </summary>

		public enum CHM

		{

			Null,

			Standard,

			InAMeeting,

			OutOfOffice,

			ExtendedAbsence,

			Custom,

			DND

		}



		public enum Function

		{

			Null				= 0,

			Unused				= 1, // TsapiButtonTypes.BT_NONE

			CallAppearance		= 2,

			ExtensionMonitor	= 3, // TBT_MON in Vst dev sdk UVAPI.h

			DialNumber			= 4, // TBT_AUTODIAL_NUM in Vst dev sdk UVAPI.h

			DialMailbox			= 5, // TBT_AUTODIAL_EXT in Vst dev sdk UVAPI.h

			Intercom			= 6, // TBT_ICOM in Vst dev sdk UVAPI.h

			SilentMonitor		= 7, // TBT_SILENT_MONITOR in Vst dev sdk UVAPI.h

			BargeIn				= 8, // TBT_INCALL in Vst dev sdk UVAPI.h

			WhisperPage			= 9, // TBT_PAGE in Vst dev sdk UVAPI.h

			Pickup				= 10, // TBT_PRESENTER in Vst dev sdk UVAPI.h

			Unpark				= 11, // TBT_UNPARK in Vst dev sdk UVAPI.h

			PickupUnpark		= 12, // TBT_PRESENTER_PARK in Vst dev sdk UVAPI.h

			PickupNightBell		= 13, // TBT_DIVERT in Vst dev sdk UVAPI.h

			OverheadPage		= 14, // TBT_OHPAGE in Vst dev sdk UVAPI.h

			BlindTransfer		= 15, // TBT_XFERCALL in Vst dev sdk UVAPI.h

			ConsultTransfer		= 16, // TBT_CONSULT in Vst dev sdk UVAPI.h

			TransferToMail		= 17, // TBT_AUTOTRANSFER in Vst dev sdk UVAPI.h

			IntercomTransfer	= 18, // TBT_ICOM_TRANSFER in Vst dev sdk UVAPI.h

			AutoConference		= 19, // TBT_CONF in Vst dev sdk UVAPI.h

			ConsultConference	= 20, // TBT_CONFCOM in Vst dev sdk UVAPI.h

			IntercomConference	= 21, // TBT_PAGE_CONFCOM in Vst dev sdk UVAPI.h

			Park 				= 22, // TBT_PARK in Vst dev sdk UVAPI.h

			ParkAndPage			= 23, // TBT_PARK_PAGE in Vst dev sdk UVAPI.h

			RecordExtension		= 24, // TBT_EXTRECORD in Vst dev sdk UVAPI.h

			RecordCall			= 25, // TBT_CALLRECORD in Vst dev sdk UVAPI.h

			MuteCall			= 26, // TBT_MUTE in Vst dev sdk UVAPI.h

			SendDigitsOnCall	= 27, // TBT_SEND_DIGITS in Vst dev sdk UVAPI.h

			TransferWhisperPage	= 28, // TBT_INTRUDE in Vst dev sdk UVAPI.h

			Flush				= 29, // TBT_FLUSH in Vst dev sdk UVAPI.h

			BridgedCallAppearance=30, // TBT_BRIDGED in Vst dev sdk UVAPI.h

			GroupPickup		    = 33, // TBT_GROUP_PICKUP in Vst dev sdk UVAPI.h		- not supported on VST

			ChangeCHM			= 42, // TBT_CHM // not supported on VST

			AgentLogin			= 44, // TBT_AGENT_LOGIN // not supported on VST

			AgentLogout			= 45, // TBT_AGENT_LOGOUT

			AgentWrapUp			= 46, // TBT_WRAP_UP

			ToggleHandsfree		= 60, // TBT_TOGGLE_HANDSFREE

			DefAudioPath		= 62, // TBT_DEF_AUDIO_PATH

			PhoneApplication	= 80, // TBT_APPLICATION (Phone Applicaion not supported on Veriint SDK - is from NX690 Spec)

			Hotline				= 81, // TBT_HOTLINE

			SilentCoach			= 82, // TBT_SILENT_COACH

		}



		// Data

		private Function		m_eFuncID;

		private Function		m_eFuncIDConn;

		private Function		m_eFuncIDIdle;

		private	int				m_nDevOrder;

		private	int				m_nButtonNum;

		private	int				m_nRingDelay;

		private	int				m_nCSP; // Configured Speed Panel

		private int				m_nParam;

		private bool			m_bBtnBox;

		private bool			m_bShowWhenConn;

		private bool			m_bShowCID;

		private string			m_strLabel;

		private string			m_strLabelLong;

		private string			m_strTarget;

		private string			m_strTarget2;

		private CHM				m_eMode;

		

		public ProgButtons(
			Function nFuncID,			// function id

			Function nFuncIDConn,		// function id connected

			Function nFuncIDIdle,		// function id idle

			int nDevOrder,				// device order

			int nButtonNum,				// button number

			int nRingDelay,				// ring delay

			int nCSP,					// configured speed panel

			int nParam, 

			bool bBtnBox,				// button box

			bool bShowWhenConn,			// show button when connected

			bool bShowCID,				// show caller id on button

			CHM eMode,					// call handling mode

			string sLabel,				// label

			string sLabelLong,			// long label

			string sTarget,				// target

			string sTarget2 )			// target 2

		{

			m_bBtnBox			= bBtnBox;

			m_bShowCID			= bShowCID;

			m_bShowWhenConn		= bShowWhenConn;

			m_eMode				= eMode;

			m_nButtonNum		= nButtonNum;

			m_nCSP				= nCSP;

			m_nDevOrder			= nDevOrder;

			m_eFuncID			= nFuncID;

			m_eFuncIDConn		= nFuncIDConn;

			m_eFuncIDIdle		= nFuncIDIdle;

			m_nParam			= nParam;

			m_nRingDelay		= nRingDelay;

			m_strLabel			= sLabel;

			m_strLabelLong		= sLabelLong;

			m_strTarget			= sTarget;

			m_strTarget2		= sTarget2;

		}
		

		public bool ButtonBox { get { return m_bBtnBox; } }

		public int ButtonNum { get { return m_nButtonNum; } }

		public int CSP { get { return m_nCSP; } }

		public int DevOrder { get { return m_nDevOrder; } }

		public Function FuncID { get { return m_eFuncID; } }

		public Function FuncIDConn { get { return m_eFuncIDConn; } }

		public Function FuncIDIdle { get { return m_eFuncIDIdle; } }

		public string Label { get { return m_strLabel ; } }

		public string LabelLong { get { return m_strLabelLong ; } }

		public CHM Mode { get { return m_eMode; } }

		public int Param { get { return m_nParam; } }

		public int RingDelay { get { return m_nRingDelay; } }

		public bool ShowCID { get { return m_bShowCID; } }

		public bool ShowWhenConn { get { return m_bShowWhenConn; } }

		public string Target { get { return m_strTarget; } }

		public string Target2 { get { return m_strTarget2; } }



		public string DebugString()

		{

			StringBuilder sZ = new StringBuilder();

			sZ.Append("ButtonBox: ");	sZ.Append(this.ButtonBox);

			sZ.Append("\nButtonNum: ");	sZ.Append(this.ButtonNum);

			sZ.Append("\nCSP: ");	sZ.Append(this.CSP);

			sZ.Append("\nDevOrder: "); sZ.Append(this.DevOrder);

			sZ.Append("\nFuncID: ");	sZ.Append(this.FuncID);

			sZ.Append("\nFuncIDConn: ");sZ.Append(this.FuncIDConn);

			sZ.Append("\nFuncIDIdle: ");sZ.Append(this.FuncIDIdle);

			sZ.Append("\nLabel: ");	sZ.Append(this.Label);

			sZ.Append("\nLabel Long: ");	sZ.Append(this.LabelLong);

			sZ.Append("\nMode: ");	sZ.Append(this.Mode);

			sZ.Append("\nParam: ");	sZ.Append(this.Param);

			sZ.Append("\nRingDelay: ");	sZ.Append(this.RingDelay);

			sZ.Append("\nShowCID: ");	sZ.Append(this.ShowCID);

			sZ.Append("\nShowWhenConn: ");	sZ.Append(this.ShowWhenConn);

			sZ.Append("\nTarget: ");	sZ.Append(this.Target);

			sZ.Append("\nTarget2: ");	sZ.Append(this.Target2);

			return sZ.ToString() ;

		}



		public override string ToString()

		{

			StringBuilder sZ = new StringBuilder();

			if ( this.m_bBtnBox == true )

			{

				sZ.Append("BB ");

				sZ.Append( m_nDevOrder );

				sZ.Append(":");

			}

			sZ.Append("Btn ");

			sZ.Append(m_nButtonNum);

			sZ.Append(": ");

			sZ.Append(m_strLabel);

			sZ.Append(": ");

			sZ.Append( m_eFuncID.ToString() );

			return sZ.ToString() ;

		}
	}
}
