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
		ParkAndPage = 0x8000,

		// The names that callers of other versions give these values.
		None = Default,
		NONE = Default,
		Unspecified = Default,

		// Names of other versions that mean none of the flags above: unused bits.
		eFindFeature_AnyNumber = 0x00010000,
		eFindFeature_DirectoryVisible = 0x00020000,
		eFindFeature_OneOff = 0x00040000,
		eFindFeature_LocalExtensions = 0x00080000,
		eFindFeature_4DigitExtensions = 0x00100000,
		IMBuddy = 0x00200000,
		Carrier = 0x00400000,
		PhoneCallAudio = 0x00800000,
		PhoneCallVideo = 0x01000000,
		PhoneCallRecord = 0x02000000,
		PhoneMonitor = 0x04000000,
		SendFax = 0x08000000
	}
}
