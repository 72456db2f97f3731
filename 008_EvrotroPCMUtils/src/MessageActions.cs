using System;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Flags representing the actions that can be performed on a voice message
    /// </summary>
    [Flags]
    public enum MessageActions
    {
        None = 0,
        Reply = 1 << 0,
        ReplyAll = 1 << 1, 
        Forward = 1 << 2,
        MoveToSaved = 1 << 3,
        Delete = 1 << 4,
        MoveToInbox = 1 << 5,
        MarkHeard = 1 << 6,
        MarkUnheard = 1 << 7,
        EditSubject = 1 << 8,
        Download = 1 << 9
    };
}
