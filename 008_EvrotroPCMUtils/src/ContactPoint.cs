using System;
using System.Text;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
	#region IMContactPoint class
	/// <summary> Specialization for Instant Message (IM) contact points.  This is really a work in process. </summary>
	internal class SipContactPoint : ContactPoint, ISipContactPoint
	{
        private IMPresenceState m_imPresenceState = IMPresenceState.Offline;
        private string m_customIMStatusMsg = "";

        /// <summary> The constructor. </summary>
        internal SipContactPoint(ContactItem item, string sAddress, string sLabel, string sPrefix, EvroTro.CAS.Definitions.FieldPriorityEnum ePriority)
			: base( item, ContactPointType.Sip, sAddress.ToLower(), sLabel, sPrefix, ePriority )
		{ }

        /// <summary> The custom message that comes with presence </summary>
        public string customIMStatusMsg
        {
            get { return m_customIMStatusMsg; }
            set { m_customIMStatusMsg = value; }
        }
        
        /// <summary> The IM Presence state for the contact point. </summary>
        public IMPresenceState IMPresenceState
        {
            get { return m_imPresenceState; }
            set { m_imPresenceState = value; }
        }
        
        /// <summary> Map the IMPresenceState to the PresenceState for backwards compatibility. </summary>
        public override PresenceState Presence
        {
            get
            {
                PresenceState eRetVal = PresenceState.Unknown;
                switch (m_imPresenceState)
                {
                    case IMPresenceState.Unknown:
                        eRetVal = PresenceState.Unknown;
                        break;
                    case IMPresenceState.Offline:
                    case IMPresenceState.Away:
                    case IMPresenceState.Idle:
                    case IMPresenceState.Busy:
                    case IMPresenceState.InAMeeting:
                    case IMPresenceState.DND:
                        eRetVal = PresenceState.NotAvailable;
                        break;
                    case IMPresenceState.BeRightBack:
                    case IMPresenceState.OnThePhone:
                        eRetVal = PresenceState.SemiAvailable;
                        break;
                    case IMPresenceState.Online:
                        eRetVal = PresenceState.Available;
                        break;
                }
                return eRetVal;
            }
        }

        /// <summary> Exposed for internal use only. </summary>
        public void  SetIMPresenceState(IMPresenceState p)
		{
            m_imPresenceState = p;
		}
	}
	#endregion

	#region TelephoneNumber class
	/// <summary> Specialization of ContactPoint for IP phone numbers or E.164 Phone numbers (very close to the E.164 standard).  </summary>
	internal class ExtensionContactPoint : ContactPoint, IExtensionContactPoint
	{
		private CASPresence m_telePresence;

        /// <summary> The constructor. </summary>
        internal ExtensionContactPoint(ContactItem item, string sAddress, string sLabel, string sPrefix, EvroTro.CAS.Definitions.FieldPriorityEnum ePriority)
            : base(item, ContactPointType.InternalPhoneNumber, sAddress, sLabel, sPrefix, ePriority)
		{ }

		/// <summary> The constructor. </summary>
        internal ExtensionContactPoint(ContactItem item, string sAddress, string sLabel, string sPrefix, EvroTro.CAS.Definitions.FieldPriorityEnum ePriority, CASPresence pres, FlagsFindFeatures eFeatures)
            : base(item, ContactPointType.InternalPhoneNumber, sAddress, sLabel, sPrefix, ePriority, eFeatures)
		{
			m_telePresence = pres;
		}

		/// <summary> The Telephone Presence state. </summary>
        public CASPresence ExtensionPresenceState
		{
			get{ return this.m_telePresence; }
			set{ this.m_telePresence = value; }
		}

		/// <summary> Map the CASPresence to the PresenceState for backwards compatibility. </summary>
		public override PresenceState Presence
		{
			get
			{
				switch( this.m_telePresence)
				{
					case CASPresence.Unknown:
						return PresenceState.Unknown;
					case CASPresence.Offline:
					case CASPresence.OnThePhone:
					case CASPresence.DND:
					case CASPresence.NonStdCHM:
					case CASPresence.ConnectedCall:
					case CASPresence.RecordingCall:
						return PresenceState.NotAvailable;
					case CASPresence.RingingCall:
					case CASPresence.ParkedCall:
					case CASPresence.HeldCall:
					case CASPresence.ReturnedCall:
					case CASPresence.WGRingingCall:
					case CASPresence.WGParkedCall:
					case CASPresence.WGHeldCall:
						return PresenceState.SemiAvailable;
					case CASPresence.Online:
						return PresenceState.Available;
					default:
						return PresenceState.Unknown;
				}
			}
		}

		/// <summary> Exposed for internal use only. </summary>
		/// <param name="eFeatures">The set of features.</param>
		public void SetFeatures(FlagsFindFeatures eFeatures)
		{
			m_eFeatures = eFeatures;
		}
	}
	#endregion

	#region ContactPoint class
	/// <summary> Base class for contact information for a contact.</summary>
	public class ContactPoint : IComparable, IContactPoint, ICloneable
	{
		private ContactItem m_ciParent;
		private ContactPointType m_eType;
		private string m_strAddress;
		private string m_strLabel;
		private string m_strPrefixHideBy;
		private FieldPriorityEnum m_ePriority;

        /// <summary> The presence state for the contact point. </summary>
        protected PresenceState m_ePresenceState;
        /// <summary> The things that the user can do to this ContactPoint. </summary> 
        protected FlagsFindFeatures m_eFeatures = 0;
		private int m_nSearchID;

        internal ContactPoint(ContactItem item, ContactPointType eType, string sAddress, string sLabel, string sPrefix, FieldPriorityEnum ePriority)
             : this(item, eType, sAddress, sLabel, sPrefix, ePriority, (FlagsFindFeatures)0)
        { }

        internal ContactPoint(ContactItem item, ContactPointType eType, string sAddress, string sLabel, string sPrefix, FieldPriorityEnum ePriority, FlagsFindFeatures eFeatures)
        {
            m_ciParent = item;
            m_eType = eType;

            if (m_eType == ContactPointType.Sip)
            {
                m_strAddress = sAddress.ToLower();
            }

            else
            {
                m_strAddress = sAddress;
            }

            m_strLabel = sLabel;
            m_strPrefixHideBy = sPrefix;
            m_ePriority = ePriority;
            m_eFeatures = eFeatures;
        }

		/// <summary>The prefix to use when hiding the extension. </summary>
		internal string PrefixHideBy
		{
			get { return this.m_strPrefixHideBy; }
		}

		/// <summary> The specific type of contact point - IP Phone, IM, etc. </summary>
		public ContactPointType ContactPointType
		{
			get{ return this.m_eType; }
		}

		/// <summary> The address/number or other designator for the contact point. </summary>
		public string Address
		{
			get{ return this.m_strAddress; }
		}

		/// <summary> The custom label that the user gave the address/number or other designator. </summary>
        public string Label
		{
			get{ return this.m_strLabel; }
		}

		/// <summary> The field priority of the number relative to others.  Used to prioritize the display. </summary>
		public FieldPriorityEnum FieldPriority
		{
            get{ return this.m_ePriority; }
		}

		/// <summary> The name of the contact to whom this contact point belongs. </summary>
		public string Name
		{
			get
			{
				if(m_ciParent == null)
				{
					return null;
				}

				return m_ciParent.Name;
			}
		}

		/// <summary> Indicates if the contact point is the contact items default contact point. </summary>
        public bool IsDefault
        {
            get
            {
                return m_ciParent != null && this.Equals(m_ciParent.DefaultContactPoint); 
            }
        }

		/// <summary> The presence state for the contact point. </summary>
        public virtual PresenceState Presence
        {
            get { return m_ePresenceState; }
        }

		/// <summary> The features that are available to this contact point. </summary>
        public FlagsFindFeatures Features
        {
            get { return m_eFeatures; }
        }
        
        /// <summary>
		/// The string representation of the ContactPoint.
		/// <para/>   
		/// <para>
		/// The Label appears first followed by a dash, then the address.  This is the 
		/// same format that is used to test for equality.
		/// </para>
		/// </summary>
		public override string ToString()
        {
			StringBuilder sbOut = new StringBuilder();
            sbOut.Append(this.Label);
            
			if( sbOut.Length > 0 && !string.IsNullOrEmpty(this.Address) )
			{
				sbOut.Append(" - ");
			}
			
			sbOut.Append(this.Address);

			return sbOut.ToString();
        }
		
		/// <summary> Returns true if the number is NumberPrivate. </summary>
		public bool NumberPrivate
		{
			get
			{
				return this.m_strAddress.Equals("private");
			}
		}

		/// <summary>
		/// A very similar implementation to the ToString print.  It is primarily used for 
		/// generating a unique hash, comparing ContactPoints, and in sorted lists.
		/// <para/>   
		/// <para>
		/// Address is first followed by the EvroTro ContactPointType, the Label, and the named associated contact.
		/// </para>
		/// </summary>
		public string ToStringComparable()
		{
			StringBuilder sbOut = new StringBuilder();

			sbOut.Append(this.Address);
			sbOut.Append(this.ContactPointType.ToString());
			sbOut.Append(this.Label);
			sbOut.Append(this.Name);

			return sbOut.ToString();
		}
		
		/// <summary>
		/// Returns a hash code based on combining ToStringComparable with the 
		/// ContactPointType, the Label, and the associated contact Name.
		/// </summary>
        public override int GetHashCode()
        {
			return this.ToStringComparable().GetHashCode(); 
        }
        
		/// <summary> Returns true if the ContactPoints are equal. </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            ContactPoint cpWith = obj as ContactPoint;
            return cpWith != null && string.Equals(this.ToStringComparable(), cpWith.ToStringComparable());
        }

		/// <summary> Returns an integer denoting the ascending order. </summary>
        public int CompareTo(Object obj)
        {
			ContactPoint ciWith = obj as ContactPoint;

			if( ciWith != null )
            {
				return this.ToStringComparable().CompareTo( ciWith.ToStringComparable() );
            }
			else
			{
				if( obj == null ) 
				{
					obj = new Object(); 
				}

				return this.GetHashCode().CompareTo( obj.GetHashCode() );
			}
        }

		/// <summary> Returns a unique copy of the object. </summary>
        public Object Clone()
        {
            return this.MemberwiseClone();

		}
		
		/// <summary> Exposed for internal use only. </summary>
		public int Id
		{
			get{ return m_nSearchID; }
			set{ m_nSearchID = value; }
		}
	}
	#endregion
}
