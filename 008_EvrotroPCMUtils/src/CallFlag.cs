using System;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// The bits of a call's flags (CallFlags, as the server sends them) under the names CallData tests.
    /// </summary>
    [Flags]
    public enum CallFlag : ulong
    {
        CallIsHGCall = (ulong)CallFlags.HGHunt,
        CallIsHuntGrouped = (ulong)CallFlags.HGGroup,
        CallIsCQCall = (ulong)CallFlags.WGHunt,
        CallIsAgentGroupCall = (ulong)CallFlags.WGGroup,
        CallWasBargedInto = (ulong)CallFlags.BargedIn,
        CallIsSilentMonitor = (ulong)CallFlags.SilentMon,
        CallIsMuted = (ulong)CallFlags.Muted,
        CallIsWhisperPage = (ulong)CallFlags.WhisperPage,
        CallIsBCACallProper = (ulong)CallFlags.BCACallProper,
        CallIsBCAPlaceholder = (ulong)CallFlags.BCAPlaceholder,
        CallIsDIDProper = (ulong)CallFlags.DID,
        CallIsQueued = (ulong)CallFlags.Queued,
        CallIsRecording = (ulong)CallFlags.BeingRecordedNonSilently,
        CallIsBridgedConf = (ulong)CallFlags.BridgedConf,
        CallIsMissed = (ulong)CallFlags.Missed,
        CallIsRecordable = (ulong)CallFlags.IsRecordable,
        CallIsSecure = (ulong)CallFlags.IsSecure,
        CallIsInbound = (ulong)CallFlags.Inbound,
        CallIsOutbound = (ulong)CallFlags.Outbound,
        CallIsExternal = (ulong)CallFlags.External,
        CallIsVMPrimaryLogin = (ulong)CallFlags.VMLogin,
        CallIsParkReturn = (ulong)CallFlags.IsParkReturn,
        CallIsTransferred = (ulong)CallFlags.HasBeenTransferred,
        CallIsSilentCoach = (ulong)CallFlags.SilentCoach,
        CallIsSilentCoachConsult = (ulong)CallFlags.SilCoachCallerOnHold,
        CallIsForwardedFromVMAABAA = (ulong)CallFlags.FromVMAABAA,
        CallIsMaliciousCall = (ulong)CallFlags.MaliciousCallTraceable,
        CallIsEvroTroConfPendingJoin = (ulong)CallFlags.EvroTroConfJoinPending,
        CallIsEvrotroConfCall = (ulong)CallFlags.EvroTroConference,
        CallIsExtMonCandidate = (ulong)CallFlags.ExtensionMonitorable,
        CallIsVideoSipHandshakeComplete = (ulong)CallFlags.VideoSIPHandshakeComplete,
        CallIsWarnAdminBCAConf = (ulong)CallFlags.BCAConfWarnAdmin
    }
}
