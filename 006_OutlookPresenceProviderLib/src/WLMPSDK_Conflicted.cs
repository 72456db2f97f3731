/*
 * Defines the contact record and the option values passed across COM interop when looking up
 * contacts. The values are contact sources, resolution modes and address kinds.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace OutlookPresenceProviderLib
{
	/// <summary>
	/// These are bit flags that can be combined. CS_SYSTEMDIRALL is 15, which is 1|2|4|8, and
	/// CS_ALL is 65535, which sets every bit of the low 16.
	/// </summary>
	public enum CONTACTSOURCE
	{
		CS_NONE = 0,
		CS_SYSTEMDIRUSER = 1,
		CS_SYSTEMDIRWG = 2,
		CS_SYSTEMDIRMB = 4,
		CS_SYSTEMDIROTHER = 8,
		CS_SYSTEMDIRALL = 15,
		CS_SYSTEMDN = 16,
		CS_PERSONALDIR = 32,
		CS_EXTERNAL = 64,
		CS_SPEEDDIAL = 128,
		CS_SYSTEMDL = 256,
		CS_PERSONALDL = 512,
		CS_AGENT = 32768,
		CS_ALL = 65535,
	}

	public enum CONTACT_RESOLUTION_TYPE 
	{
		CONTACT_RESOLUTION_CACHED_ONLY = 0x1,
		CONTACT_RESOLUTION_ANY = 0x2
	}
	
	public enum ADDRESS_TYPE 
	{
		ADDRESS_TYPE_SMTP = 0x1,
		ADDRESS_TYPE_DISPLAY_NAME = 0x2,
		ADDRESS_TYPE_EXTERNAL = 0x3
	}

	/// <summary>
	/// Sequential layout with 4-byte packing fixes the field order and alignment, so the order of
	/// the fields must not change. Each string field is marshaled as a BSTR.
	/// </summary>
	[StructLayout( LayoutKind.Sequential, Pack = 4 )]
	public struct CONTACT 
	{
		[MarshalAs(UnmanagedType.BStr)]
		public string sEvroTroIMAddress;

		[MarshalAs(UnmanagedType.BStr)]
		public string sName;

		[MarshalAs(UnmanagedType.BStr)]
		public string sNote;

		public MISTATUS eStatus;

		[MarshalAs(UnmanagedType.BStr)]
		public string sExtension;

		[MarshalAs(UnmanagedType.BStr)]
		public string sWorkPhoneNumber;

		[MarshalAs(UnmanagedType.BStr)]
		public string sMobilePhoneNumber;

		[MarshalAs(UnmanagedType.BStr)]
		public string sHomePhoneNumber;

		[MarshalAs(UnmanagedType.BStr)]
		public string sCustomPhoneNumber;

		[MarshalAs(UnmanagedType.BStr)]
		public string sDefaultPhoneNumber;

		[MarshalAs(UnmanagedType.BStr)]
		public string sEMailAddress;

		[MarshalAs(UnmanagedType.BStr)]
		public string sGroup;

		/// <summary>
		/// The flag fields are 16-bit integers rather than bool, which keeps each one two bytes
		/// wide in the marshaled layout.
		/// </summary>
		public short fIsSelf;

		public short fIsTagged;

		public short fIsBuddy;

		public short fBlocked;

		public CONTACTSOURCE eSource;

		public short fHidden;
	}
}
