using System;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Flags representing the action that caused a message to be sent
    /// </summary>
    [Flags]
    public enum MessageSendFlags: uint
    {
        Null = 0,
        Normal = 0x1,
        Forward = 0x2,
        Reply = 0x4,
        ReturnReceipt = 0x8,
        NoRecording = 0x10,

        // The names that callers of other versions give these values.
        Compose = Normal,

        // Names of other versions for flags this version lacks: the audio is sent with the message.
        SendAudioData = 0x20,
    }
}
