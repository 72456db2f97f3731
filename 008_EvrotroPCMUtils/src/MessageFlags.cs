using System;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Flags to represent the state of a voice message
    /// </summary>
    [Flags]
    public enum MessageFlags : uint
    {
        Heard = 1,
        Urgent = 2,
        ExternOrigin = 4,
        Broadcast = 8,
        AutoForward = 16,
        Private = 32
    }
}
