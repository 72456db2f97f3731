/*
 * Wraps one directory entry (extension, name and DNType) and answers whether it can be used for
 * various call features. Each capability property is a switch on the DNType. CanBeExtMonitored
 * also reads the global RegistryData.ExtMonAllDNTypes setting. The IContactPoint members return
 * fixed values, except Address, which is the extension.
 */
using System;
using EvroTro.CAS;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
	/// <summary>
	/// All three values and the token array are assigned only in the constructor, and no member
	/// writes to them afterwards.
	/// </summary>
	public class ExtensionData : ITokenable, IContactPoint, ICloneable
	{
		private string m_strExtension;
		private string m_strName;
		private string[] m_asTokens;
		private DNType m_eDNType;

		public ExtensionData( string sExt, string sName, DNType eDNType )
		{
			m_strExtension = sExt;
			m_strName = sName;
			m_eDNType = eDNType;
			// Tokens are built once from the name. The name never changes, so the cached tokens
			// stay in step with it.
			m_asTokens = QuickDialerFilterLogic.GenerateTokens( m_strName );
		}

		public DNType DNType
		{
			get { return m_eDNType; }
		}

		public string Extension
		{
			get { return m_strExtension; }
		}

		public string Name
		{
			get { return m_strName; }
		}

		public override string ToString()
		{
			// For example, the name "Front Desk" with the extension "101" gives "Front Desk: 101".
			return m_strName + ": " + m_strExtension;
		}

		/// <summary>
		/// This set has nine types. Unlike CanBeFwdTarget, it includes SMDIVoiceMail and excludes
		/// VoiceMailExtension and SIPServerExtension.
		/// </summary>
		public bool CanBePersAsst
		{
			get
			{
				switch ( m_eDNType )
				{
					case DNType.User:
					case DNType.AutoAttendant:
					case DNType.NightBell:
					case DNType.Menu:
					case DNType.Workgroup:
					case DNType.RoutePoint:
					case DNType.HuntGroup:
					case DNType.SMDIVoiceMail:
					case DNType.BridgedCallAppearance:
					{
						return true;
					}
					default:
					{
						return false;
					}
				}
			}
		}

		/// <summary>
		/// Only four types qualify: User, Workgroup, HuntGroup and BridgedCallAppearance.
		/// </summary>
		public bool CanBeNotif
		{
			get
			{
				switch ( m_eDNType )
				{
					case DNType.User:
					case DNType.Workgroup:
					case DNType.HuntGroup:
					case DNType.BridgedCallAppearance:
					{
						return true;
					}
					default:
					{
						return false;
					}
				}
			}
		}

		public bool CanBeFwdTarget
		{
			get
			{
				switch ( m_eDNType )
				{
					case DNType.User:
					case DNType.AutoAttendant:
					case DNType.VoiceMailExtension:
					case DNType.NightBell:
					case DNType.Menu:
					case DNType.Workgroup:
					case DNType.RoutePoint:
					case DNType.HuntGroup:
					case DNType.BridgedCallAppearance:
					case DNType.SIPServerExtension:
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// When the registry flag is set, every type returns true whatever the argument. Otherwise
		/// the six listed types return the argument, so a call with false always yields false.
		/// </summary>
		public bool CanBeExtMonitored( bool bIncludeIfHiddenByPrefix )
		{
			if ( RegistryData.ExtMonAllDNTypes )
			{
				return true;
			}
			
			switch ( m_eDNType )
			{
				case DNType.User:
				case DNType.NightBell:
				case DNType.Workgroup:
				case DNType.RoutePoint:
				case DNType.HuntGroup:
				case DNType.BridgedCallAppearance:
				{
					return bIncludeIfHiddenByPrefix;
				}
			}

			return false;
		}

		public bool CanBeFindMe
		{
			get
			{
				switch( m_eDNType )
				{
					case DNType.User:
					case DNType.NightBell:
					case DNType.Workgroup:
					case DNType.HuntGroup:
					case DNType.BridgedCallAppearance:
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// This list includes GroupPickupExtension, which IsOnlyPickable also flags.
		/// </summary>
		public bool CanBeDialable
		{
			get
			{
				switch ( m_eDNType )
				{
					case DNType.User:
					case DNType.AutoAttendant:
					case DNType.VoiceMailLogin:
					case DNType.OverheadPaging:
					case DNType.Menu:
					case DNType.Workgroup:
					case DNType.MailboxOnlyUser:
					case DNType.RoutePoint:
					case DNType.SystemUserExtension:
					case DNType.PagingGroup:
					case DNType.HuntGroup:
					case DNType.BridgedCallAppearance:
					case DNType.GroupPickupExtension:
					case DNType.EvroTroConferenceExtension:
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Only GroupPickupExtension returns true.
		/// </summary>
		public bool IsOnlyPickable
		{
			get
			{
				switch ( m_eDNType )
				{
					case DNType.GroupPickupExtension:
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool CanBeBlindConferenced
		{
			get
			{
				switch ( m_eDNType )
				{
					case DNType.User:
					case DNType.MailboxOnlyUser:
					case DNType.NightBell:
					case DNType.RoutePoint:
					case DNType.SystemUserExtension:
					case DNType.BridgedCallAppearance:
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// This matches CanBeBlindConferenced plus EvroTroConferenceExtension.
		/// </summary>
		public bool CanBeConsultConferenced
		{
			get
			{
				switch ( m_eDNType )
				{
					case DNType.User:
					case DNType.MailboxOnlyUser:
					case DNType.NightBell:
					case DNType.RoutePoint:
					case DNType.SystemUserExtension:
					case DNType.BridgedCallAppearance:
					case DNType.EvroTroConferenceExtension:
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Unlike the conference checks, both conference extension types are accepted here.
		/// </summary>
		public bool CanBeConsultTransferredTo
		{
			get
			{
				switch ( m_eDNType )
				{
					case DNType.User:
					case DNType.AutoAttendant:
					case DNType.VoiceMailLogin:
					case DNType.NightBell:
					case DNType.Menu:
					case DNType.Workgroup:
					case DNType.RoutePoint:
					case DNType.SystemUserExtension:
					case DNType.HuntGroup:
					case DNType.SMDIVoiceMail:
					case DNType.BridgedCallAppearance:
					case DNType.EvroTroConferenceExtension:
					case DNType.LocalEvroTroConferenceExtension:
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool CanBeBlindTransferredTo
		{
			// This is constant and does not depend on the DNType.
			get { return true; }
		}

		public string[] Tokens
		{
			get { return m_asTokens; }
		}

		public ContactPointType ContactPointType 
		{
			// This is the same for every DNType. Address supplies the extension as the number.
			get { return ContactPointType.InternalPhoneNumber; }
		}

		public string Address 
		{
			get { return m_strExtension; }
		}

		public string Label 
		{
			// The label is formatted on each read, from the same PRIMARY value that FieldPriority
			// returns.
			get { return EnumFormatter.Format(FieldPriorityEnum.PRIMARY); }
		}

		public FieldPriorityEnum FieldPriority 
		{
			get { return FieldPriorityEnum.PRIMARY;}
		}

		public FlagsFindFeatures Features 
		{
			get { return FlagsFindFeatures.NONE; }
		}

		public object Clone()
		{
			// The copy goes through the constructor, so it gets its own freshly generated token
			// array rather than sharing this one.
			return new ExtensionData( m_strExtension, m_strName, m_eDNType  );
		}
	}
}
