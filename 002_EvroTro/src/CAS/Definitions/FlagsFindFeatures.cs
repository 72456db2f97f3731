using System;

namespace EvroTro.CAS.Definitions
{
	[Flags]
	public enum FlagsFindFeatures
	{
		Default = 0x0000,
		Intercom = 0x0001,
		WhisperPage = 0x0002,
		BargeIn = 0x0004,
		SilentMonitor = 0x0008,
		DialMailbox = 0x0010,
		SilentCoach = 0x0020,
		SendVMTo = 0x0040,
		Pickup = 0x0080,
		Unpark = 0x0100,
		ConsultConfWith = 0x0200,
		BlindXferTo = 0x0400,
		ConsultXferTo = 0x0800,
		AutoAcceptInvite = 0x1000,
		BlindConfWith = 0x2000,
		Park = 0x4000,
		ParkAndPage = 0x8000
	}
}
