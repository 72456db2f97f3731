/*
 * Contract for one voice message: its mailbox, sender and address lists, subject, folder, state
 * and send flags, duration, and return-call and reply options. Several values come in pairs, a raw
 * value and a Displayable string. Only Subject and MailboxName can be set; every other member is
 * read-only.
 */
using System;
using System.Collections.Generic;

namespace EvroTro.PCM.Utils
{
    public interface IVoiceMessageData
    {
        string MailboxID { get; }

        List<VoiceMessage.Party> GetAddressList();

        string AddressListDisplayable { get; }
        string DataFilenameList { get; }
        string DateTimeDisplayable { get; }
        string Guid { get; }
        VoiceMessage.Party Sender { get; }
        string SenderName { get; }
        string SenderNameDisplayable { get; }

        List<VoiceMessage.Party> GetSenderList();

        string Subject { get; set; }
        /// <summary>
        /// Bits such as Heard, Urgent and Private that describe the message's state.
        /// </summary>
        MessageFlags MessageFlags { get; }
        /// <summary>
        /// MessageSendFlags bits for what caused the message to be sent, such as Forward or Reply.
        /// </summary>
        MessageSendFlags SenderAttributes { get; }
        VoiceMailFolder Folder { get; }
        string FolderNameDisplayable { get; }
        string LinkedCallGuid { get; }
        bool IsOriginExternal { get; }
        bool IsBroadcast { get; }
        bool IsAMIS { get; }
        bool IsHeard { get; }
        bool IsUrgent { get; }
        bool IsPrivate { get; }
        bool IsAutoForwarded { get; }
        bool IsForwarded { get; }
        bool IsReceipt { get; }
        int DurationSecs { get; }
        string DurationDisplayable { get; }
        string MailboxName { get; set; }
        string MailboxNameDisplayable { get; }
        string ReturnCallNumber { get; }
        bool AllowReturnCall { get; }
        bool AllowReply { get; }

        int MessageIconValue { get; }
    }
}
