/*
 * Carries a voice message as plain public fields marked Serializable, mirroring the arguments of
 * the VoiceMessage constructor. FromVoiceMessage reads the message's properties into these fields,
 * and ToVoiceMessage passes them back through that constructor, which converts duration and time
 * again. The nested PartySerializable does the same for each recipient and sender, copying only
 * name, number, canonical number and mailbox flag, so contact points and the mailbox name are not
 * carried.
 */
using System;
using System.Collections.Generic;

namespace EvroTro.PCM.Utils
{
    [Serializable]
    public class VoiceMessageSerializable
    {
        public string msgId;
        public string mboxId;
        public int duration;
        public VoiceMailFolder folder;
        public string subject;
        public long received;
        public List<PartySerializable> recipients;
        public List<PartySerializable> senders;
        public string callId;
        public MessageSendFlags sendProps;
        public MessageFlags msgFlags;
        public string senderName;
        public string senderNumber;
        public string senderCanonical;
        public bool hasMbox;

        [Serializable]
        public class PartySerializable
        {
            public string sName;
            public string sNumber;
            public string sCanonicalNumber;
            public bool bHasMailbox;

            /// <summary>
            /// p must not be null, and its contact points are left behind.
            /// </summary>
            public static PartySerializable FromParty(VoiceMessage.Party p)
            {
                return new PartySerializable
                {
                    sName = p.Name,
                    sNumber = p.Number,
                    sCanonicalNumber = p.CanonicalNumber,
                    bHasMailbox = p.HasMailbox
                };
            }

            public VoiceMessage.Party ToParty()
            {
                return new VoiceMessage.Party(sName, sNumber, sCanonicalNumber, bHasMailbox);
            }
        }

        public static VoiceMessageSerializable FromVoiceMessage(VoiceMessage vm)
        {

            VoiceMessageSerializable vms = new VoiceMessageSerializable();
            vms.msgId = vm.Guid;
            // Reading MailboxID may fill an empty id from UserConfig, so the filled id is what
            // gets stored.
            vms.mboxId = vm.MailboxID;
            // Whole seconds times 1000: 65 s stores 65000, which the constructor turns back into
            // 00:01:05.
            vms.duration = vm.DurationSecs * 1000; // Convert seconds to milliseconds
            vms.folder = vm.Folder;
            vms.subject = vm.Subject;
            // Milliseconds between the received time and the epoch value, the unit that the
            // constructor's long overload expects.
            vms.received = (long)(vm.Received - VoiceMessage.DTUnixStart).TotalMilliseconds;
            vms.recipients = new List<PartySerializable>();
            foreach (VoiceMessage.Party p in vm.GetAddressList())
            {
                vms.recipients.Add(PartySerializable.FromParty(p));
            }
            vms.senders = new List<PartySerializable>();
            foreach (VoiceMessage.Party p in vm.GetSenderList())
            {
                vms.senders.Add(PartySerializable.FromParty(p));
            }
            vms.callId = vm.LinkedCallGuid;
            vms.sendProps = vm.SenderAttributes;
            vms.msgFlags = vm.MessageFlags;
            // The sender is stored as flat fields, matching the constructor's last four arguments.
            vms.senderName = vm.Sender.Name;
            vms.senderNumber = vm.Sender.Number;
            vms.senderCanonical = vm.Sender.CanonicalNumber;
            vms.hasMbox = vm.Sender.HasMailbox;
            return vms;
        }

        public VoiceMessage ToVoiceMessage()
        {
            // recipients and senders must be set, because a null list makes the foreach throw.
            List<VoiceMessage.Party> rec = new List<VoiceMessage.Party>();
            foreach (PartySerializable p in this.recipients)
            {
                rec.Add(p.ToParty());
            }
            List<VoiceMessage.Party> senders = new List<VoiceMessage.Party>();
            foreach (PartySerializable p in this.senders)
            {
                senders.Add(p.ToParty());
            }

            // The argument order must match the VoiceMessage constructor exactly, since several
            // neighbours share a type and would swap silently.
            return new VoiceMessage(this.msgId, this.mboxId, this.duration, this.folder,
                this.subject, this.received, rec, senders, this.callId, this.sendProps,
                this.msgFlags, this.senderName, this.senderNumber, this.senderCanonical,
                this.hasMbox);

        }
    }
}
