using System;
using System.Collections.Generic;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
	#region NotifHandlerInfoEventArgs class
	/**
        <summary>
            Information about a NotifHandlerInfo that is provided when a change notification is delivered.
            <para/>Pair this with its corresponding delegate, NotifHandlerInfoEventHandler.
		</summary>
        <seealso cref="NotifHandlerInfoEventHandler"/>
    */
    public class NotifHandlerInfoEventArgs : EventArgs
    {
        private NotifHandlerInfo m_rNotifHandlerInfo;

		/// <summary> The constructor. </summary>
        public NotifHandlerInfoEventArgs(NotifHandlerInfo nhi)
        {
            this.m_rNotifHandlerInfo = nhi;
        }

		/// <summary> The new NotifHandlerInfo associated with this event. </summary>
        public NotifHandlerInfo NotifyHandlerInfo
        {
            get
            {
                return( this.m_rNotifHandlerInfo );
            }
        }
    };
	#endregion

	#region CallHandlerInfoEventArgs class
	/**
        <summary>
            Information about the CallHandlerInfo array that is provided when a change notification is delivered.
			<para/>Pair this with its corresponding delegate, CallHandlerInfoEventHandler.
	    </summary>
		<seealso cref="CallHandlerInfoEventHandler"/>
    */
    public class CallHandlerInfoEventArgs : EventArgs
    {
        private CallHandlerInfo[] m_aCallHandlerInfo = new CallHandlerInfo[6];

		/// <summary> The constructor. </summary>
        public CallHandlerInfoEventArgs( CallHandlerInfo [] chi )
        {
            this.m_aCallHandlerInfo = chi;
        }

		/// <summary> The new CallHandlerInfo array associated with this event. </summary>
        public CallHandlerInfo [] CallHandlerInfo
        {
            get
            {
                return( this.m_aCallHandlerInfo );
            }
        }
    };
	#endregion

	#region LabledNumberRecEventArgs class
	/**
        <summary>
          Information about the LabledNumberRec array that is provided when a change notification is delivered.
		  <para/>Pair this with its corresponding delegate, LabledNumberRecEventHandler.
	   </summary>
		<seealso cref="LabledNumberRecEventHandler"/>
    */
    public class LabledNumberRecEventArgs : EventArgs
    {
        private List<LabeledNumberRec> m_oLabledNumberRecords;

		/// <summary> The constructor. </summary>
        public LabledNumberRecEventArgs( List<LabeledNumberRec> oLabledNumberRec )
        {
            this.m_oLabledNumberRecords = oLabledNumberRec;
        }

        /// <summary> The new LabeledNumberRec array associated with this event. </summary>
        public List<LabeledNumberRec> LabledNumberRecords
        {
            get
            {
                return (this.m_oLabledNumberRecords);
            }
        }
    }
    #endregion

	#region UpdatePDLEventArgs class
	/**
		<summary>
			Information that is provided when a personal contact list change notification is delivered.
			<para/>Pair this with its corresponding delegate, UpdatePDLEventHandler.
		</summary>
		<seealso cref="UpdatePDLEventHandler"/>
	*/
    public class UpdatePDLEventArgs : EventArgs
    {
		private long		m_nListID;
        private AddModifyDelete m_eAMD;

		/// <summary> The constructor. </summary>
        public UpdatePDLEventArgs(long nListID, AddModifyDelete eAMD)
        {
            this.m_nListID = nListID;
            this.m_eAMD = eAMD;
        }

		/// <summary> The new list id. </summary>
		public long listID
		{
            get{ return this.m_nListID; }
		}

		/// <summary> The event action type - Added, Modified, or Deleted. </summary>
        public AddModifyDelete Action
        {
            get { return m_eAMD; }
        }
    };
	#endregion

	#region SysDLUpdateEventArgs class
	/**
		<summary>
			Information that is provided when a system distribution list change notification is delivered.
			<para/>Pair this with its corresponding delegate, SysDLUpdateEventHandler.
		</summary>
		<seealso cref="SysDLUpdateEventHandler"/>
	*/
    public class SysDLUpdateEventArgs : EventArgs
    {
        private string m_strSDLDN;
        private AddModifyDelete m_eAMD;

		/// <summary> The constructor. </summary>
        public SysDLUpdateEventArgs(string strSDLDN, AddModifyDelete eAMD)
        {
            this.m_strSDLDN = strSDLDN;
            this.m_eAMD = eAMD;
        }

		/// <summary> The sys dist group DN. </summary>
		public string SDLDN
		{
			get{ return  this.m_strSDLDN; }
		}

		/// <summary> The event action type - Added, Modified, or Deleted. </summary>
        public AddModifyDelete AMD
        {
            get { return m_eAMD; }
        }
    };
	#endregion

	#region VersionMismatchResponseTerminateEventArgs class
	/// <summary> Response/Termiante Dialog type. </summary>
	public class VersionMismatchResponseTerminateEventArgs : System.EventArgs
	{ 
		private string m_sQuestion, m_sResponse;

		/// <summary> The constructor. </summary>
		public VersionMismatchResponseTerminateEventArgs( string sQuestion, string sResponse)
		{
			m_sQuestion = sQuestion;
			m_sResponse = sResponse;
		}

		/// <summary> The question to present to the user. </summary>
		public string Question{ get { return m_sQuestion; } }

		/// <summary> The message to send if the user responds. </summary>
		public string Response{ get { return m_sResponse; } }
	}
	#endregion

    #region DNActionEventArgs
    /// <summary> Event arguments for the DNRename and DNChange events. </summary>
    public class DNRenameEventArgs : EventArgs
    { 
        private string m_sOldDN, m_sNewDN;

        /// <summary> The constructor. </summary>
        public DNRenameEventArgs( string sOld, string sNew )
        {
            m_sOldDN = sOld;
            m_sNewDN = sNew;
        }
        /// <summary> The old DN. </summary>
        public string OldDN { get { return m_sOldDN; } }

        /// <summary> The new DN. </summary>
        public string NewDN { get { return m_sNewDN; } }
    }

    /// <summary> Event arguments for the DNRename and DNChange events. </summary>
    public class DNChangeEventArgs : EventArgs
    { 
        private string m_sDN;
        private AddModifyDelete m_eReason;

        /// <summary> The constructor. </summary>
        public DNChangeEventArgs( string sDN, AddModifyDelete eReason )
        {
            m_sDN = sDN;
            m_eReason = eReason;
        }
        /// <summary> The personal contact list number. </summary>
        public string DN { get { return m_sDN; } }

        /// <summary> The reason for the personal contact list change - Added, Modified, Deleted. </summary>
        public AddModifyDelete Reason { get { return m_eReason; } }
    }
    #endregion

	#region ChangeHideExtsWithOtherPrefixEventArgs class
	/// <summary> Event Arguments for the Change Hide Extensions with other Prefix. </summary>
	public class ChangeHideExtsWithOtherPrefixEventArgs : EventArgs
	{
		private string m_sHideExtsWithOtherPrefix;

		/// <summary> The constructor. </summary>
		public ChangeHideExtsWithOtherPrefixEventArgs( string sHideExtsWithOtherPrefix )
		{ 
			m_sHideExtsWithOtherPrefix = sHideExtsWithOtherPrefix;
		}
		
		/// <summary> The property </summary>
		public string HideExtsWithOtherPrefix { get { return m_sHideExtsWithOtherPrefix; } }
	}
	#endregion

    #region HighLevelFeatureChangedEventArgs class
    /// <summary> Event Arguments for the Feature changed events. </summary>
    public class HighLevelFeatureChangedEventArgs : EventArgs
    {
        private EvroTro.CAS.Definitions.FlagsHighLevelFeatures m_eHlfOld;
        private EvroTro.CAS.Definitions.FlagsHighLevelFeatures m_eHlfNew;

        /// <summary> The constructor. </summary>
        public HighLevelFeatureChangedEventArgs(EvroTro.CAS.Definitions.FlagsHighLevelFeatures eHlfOld, EvroTro.CAS.Definitions.FlagsHighLevelFeatures eHlfNew)
        {
            m_eHlfOld = eHlfOld;
            m_eHlfNew = eHlfNew;
        }

        /// <summary> The property </summary>
        public EvroTro.CAS.Definitions.FlagsHighLevelFeatures FlagsHighLevelFeaturesOld { get { return m_eHlfOld; } }
        /// <summary> The property </summary>
        public EvroTro.CAS.Definitions.FlagsHighLevelFeatures FlagsHighLevelFeaturesNew { get { return m_eHlfNew; } }
    }
    #endregion
}
