using System;
using System.Collections.Generic;

/// \file MetaEventArgs.cs
/// \brief Helper classes that wrap around single primitives to pass as args on EventArgs

namespace EvroTro.PCM.Utils
{
    /// \brief Just a single string
    public class StringEventArgs : EventArgs
    {
        private string m_strArg;
        public string Arg { get { return m_strArg; } }
        public StringEventArgs() { }
        public StringEventArgs( string s ) { m_strArg = s; }
    }

	/// \brief Just a single boolean.
    public class BooleanEventArgs : EventArgs
    {
        private bool m_b;
		public bool Value { get { return m_b; } }

		/// \brief Constructor.
		public BooleanEventArgs(bool success) { m_b = success; }
    }

	/// \brief Just a single int
    public class IntEventArgs : EventArgs
    {
        private int m_nInt;
        public int Value { get { return m_nInt; } }
        public IntEventArgs( int n ) { m_nInt = n; }
    }

	/// \brief Just a pair of ints
    public class IntPairEventArgs : EventArgs
    {
        private int m_nInt1;
        private int m_nInt2;
        public int Value1 { get { return m_nInt1; } }
        public int Value2 { get { return m_nInt2; } }
        public IntPairEventArgs( int n1, int n2 ) { m_nInt1 = n1; m_nInt2 = n2; }
    }

	/// \brief Just a pair of strings
    public class StringPairEventArgs : EventArgs
    {
        private string m_sValue1;
        private string m_sValue2;
        public string Value1 { get { return m_sValue1; } }
        public string Value2 { get { return m_sValue2; } }
        public StringPairEventArgs( string value1, string value2 ) { m_sValue1 = value1; m_sValue2 = value2; }
    }

	/// \brief Event args for CallStatus change
	public class CallStatusEventArgs : EventArgs
	{
		private string m_sCallID;
		private Dictionary<String, string> m_sCallStatus;
		public string CallID { get { return m_sCallID; } }
		public Dictionary<String, string> CallStatus { get { return m_sCallStatus; } }
		public CallStatusEventArgs(string sCallID, Dictionary<String, string> status) { m_sCallID = sCallID; m_sCallStatus = status; }
	}

    /// \brief Event args for SelectedBuddyChanged
    public class SelectedBuddyChangedEventArgs : EventArgs
    {
        private BuddyData m_oBuddy;
        public BuddyData SelectedBuddy { get { return m_oBuddy; } }
        public SelectedBuddyChangedEventArgs(BuddyData bd) { m_oBuddy = bd; }
    }

    /// \brief SoftPhoneMuteAll event.
    public class SoftPhoneMuteEventArgs: EventArgs
    {
        public SoftPhoneMuteEventArgs(bool bMuted) { m_bMuted = bMuted; }
        private bool m_bMuted;
        public bool Muted { get { return m_bMuted; } }
    }

    /// \brief SoftPhoneStart event.
    public class SoftPhoneStartEventArgs : SoftPhoneMuteEventArgs
    {
        public SoftPhoneStartEventArgs(bool bCfgOnly, string sMGCPEndpointName, bool bMuted ) : base ( bMuted ) 
        { 
            m_bConfigOnly = bCfgOnly;
            m_strMGCPEndpointName = sMGCPEndpointName;
        }

        private string m_strMGCPEndpointName;
        public string MGCPEndpointName { get { return m_strMGCPEndpointName; } }

        private bool m_bConfigOnly;
        public bool ConfigOnly { get { return m_bConfigOnly; } }
    }

    /// \brief A contact-changed event contains a list of changed contacts
    public class ContactUpdateEventArgs : EventArgs
    {
        private List<ContactItem> m_list;
        public ContactUpdateEventArgs(List<ContactItem> list) { m_list = list; }
        public List<ContactItem> UpdatedContactItems { get { return m_list; } }
    }

    /// \brief A contact-deleted event contains a list of deleted contact ids
    public class ContactDeleteEventArgs : EventArgs
    {
        private List<string> m_list;
        public ContactDeleteEventArgs(List<string> list) { m_list = list; }
        public List<string> DeletedContactIDs { get { return m_list; } }
    }

    /// \brief The BCAItemEventArgs
    public class BCAItemUpdateEventArgs : EventArgs
    {
        private int m_nBCAItemID;

        public BCAItemUpdateEventArgs(int nBCAItemID)
        {
            this.m_nBCAItemID = nBCAItemID;
        }

        public int BCAItemID
        {
            get { return this.m_nBCAItemID; }
        }
    }

    /// \brief A alert event contains the BCAItemID
    public class BCAItemAlertEventArgs : BCAItemUpdateEventArgs
    {
        public BCAItemAlertEventArgs(int nBCAItemID)
            : base(nBCAItemID)
        {
        }
    }
}
