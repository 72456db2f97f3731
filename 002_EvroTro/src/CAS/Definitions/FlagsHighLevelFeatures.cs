using System;

namespace EvroTro.CAS.Definitions
{
	[Flags]
	public enum FlagsHighLevelFeatures
	{
		None				= 0x00000000,
		BuddyContacts		= 0x00000001,
		BCAMonitor			= 0x00000002,		//Valid in Interop Layer only
		AgentMonitor		= 0x00000004,
		QueueMonitor		= 0x00000008,
		Directory			= 0x00000010,
		History				= 0x00000020,
		VoiceMail			= 0x00000040,
		Telephony			= 0x00000080,		//Device monitoring, etc.
		WebConference		= 0x00000100,		//Internal Use
		IMConfig			= 0x00000200,		//Internal Use
		Video				= 0x00000400,		//Internal Use
		Trunks				= 0x00000800,
		FullExtensionMonitor= 0x00001000		//Used to allow monitor request appropriate for SL phones in general
	}
}
