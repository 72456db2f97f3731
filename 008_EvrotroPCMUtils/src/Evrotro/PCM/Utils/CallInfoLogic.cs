/*
 * Defines the call vocabulary: CallState enumerates call conditions, CallAction is a 64-bit flag
 * set whose members can be OR-ed into one value, and AudioPath lists audio devices.
 */
using System;

namespace EvroTro.PCM.Utils
{
	/// <summary>
	/// Members take implicit values counting up from Idle = 0, so inserting or reordering entries
	/// changes the number of every later member.
	/// </summary>
	public enum CallState
	{
		Idle,
		Offering,
		Accepted,
		DialTone,
		Dialing,
		Ringback,
		Busy,
		Reorder,
		Intercept,
		AllTrunksBusy,
		Connected,
		Proceeding,
		OnHold,
		OnHoldPendXfer,
		OnHoldPendConf,
		Parked,
		Conferenced,
		Disconnected,
		Unknown,
		ConnectedFarHold,
		ProceedingPickup,
		ProceedingUnpark,
		DisconnectedInvalidAddress,
		ConnectedQueuedOnWG,
		OnHoldSetupSilentMon,
		ConnectedWhisperPage,
		ConnectedMuted,
		ERConnected,
		ERIncoming,
		ERHeld,
		ERReserved,
		ERConferenced,
		ERWrapup
	}

	/// <summary>
	/// Each member is a single bit, so several actions fit in one value, e.g. Answer | Hold = 1 +
	/// 64 = 65; ulong is needed because members from MaliciousCallTrace (2^32) upward exceed 32
	/// bits.
	/// </summary>
	[Flags]
	public enum CallAction : ulong
	{
		None = 0ul,
		Answer = 1ul,
		Transfer = 2ul,
		ToVM = 4ul,
		ToAA = 8ul,
		Conference = 16ul,
		Park = 32ul,
		Hold = 64ul,
		HangUp = 128ul,
		EditNote = 256ul,
		Props = 512ul,
		SendDigits = 1024ul,
		BridgeConference = 2048ul,
		CentrexFlash = 4096ul,
		BargeInOnCall = 8192ul,
		Video = 16384ul,
		AccountCode = 32768ul,
		Join = 65536ul,
		Mute = 131072ul,
		Unmute = 262144ul,
		Record = 524288ul,
		StopRecord = 1048576ul,
		ParkAndPage = 2097152ul,
		ParkAndIntercom = 4194304ul,
		PresenceChangeAlert = 8388608ul,
		DropConfParty = 16777216ul,
		IM = 33554432ul,
		Email = 67108864ul,
		SilentCoachOnCall = 134217728ul,
		SilentCoachConsult = 268435456ul,
		SilentCoachResume = 536870912ul,
		SilentMonitor = 1073741824ul,
		JoinHeld = 2147483648ul,
		MaliciousCallTrace = 4294967296ul,
		CallMove = 8589934592ul,
		IntersiteVideo = 17179869184ul,
		/// <summary>
		/// The last five members fill bits 63 down to 59, leaving bits 35 to 58 unassigned between
		/// IntersiteVideo (2^34) and ExtendWrapup (2^59).
		/// </summary>
		ContinueCallAction = 9223372036854775808ul,
		AnswerVideo = 4611686018427387904ul,
		Wrapup = 2305843009213693952ul,
		EndWrapup = 1152921504606846976ul,
		ExtendWrapup = 576460752303423488ul
	}

	public enum AudioPath
	{
		Speaker,
		Headset,
		WirelessHeadset,
		Bluetooth
	}
}
