using System;

namespace EvroTro.PCM.Utils
{
    [Flags]
    public enum VoiceMailUserActions
    {
        None = 0,
        EscalationPaging = 1 << 0,
        AccessSystemDL = 1 << 1,
        AccessBroadcastDL = 1 << 2,
        AccessOwnMailbox = 1 << 3,
        AccessWorkgroupMailbox = 1 << 4,
        SendMessage = 1 << 5,
        DownloadOwnMailboxWAVFile = 1 << 6,
        DownloadWorkgroupMailboxWAVFile = 1 << 7,

        // The names that callers of other versions give these values: playing on the PC takes the message's WAV file.
        Playback = DownloadOwnMailboxWAVFile
    }
}
