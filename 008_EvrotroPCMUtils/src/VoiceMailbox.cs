/*
 * Holds the voice messages of one mailbox, identified by a string ID, together with its online and
 * fullness status. Messages are matched by their Guid string for deletion, lookup and replacement,
 * and one search matches a linked call by its guid and picks the message closest after a given
 * time. Setting the mailbox offline, or clearing it, replaces the list with a new empty one.
 */
namespace EvroTro.PCM.Utils
{
    using System;
    using System.Collections.Generic;

    public class VoiceMailbox
    {
        private List<IVoiceMessageData> m_items = new List<IVoiceMessageData>();
        private bool m_mailboxOnline;
        private MailboxFullness m_eMailboxFullness;
        private string m_strMailboxID;

        public VoiceMailbox(string crStrID)
        {
            this.m_strMailboxID = crStrID;
        }

        public void AddRange(List<IVoiceMessageData> items)
        {
            this.m_items.AddRange(items);
        }

        public void ClearItems()
        {
            // Assigns a new list rather than clearing the old one, so a list already returned by
            // getMsgs keeps its items.
            this.m_items = new List<IVoiceMessageData>();
        }

        public void DeleteItem(string strGUID)
        {
            // Only the first item with this Guid is removed. An unknown Guid leaves the list
            // unchanged.
            int pos = this.FindMessagePos(strGUID);
            if (pos != -1)
            {
                this.m_items.RemoveAt(pos);
            }
        }

        /// <summary>
        /// Searches the list in order with an exact string comparison and returns -1 when nothing
        /// matches.
        /// </summary>
        private int FindMessagePos(string guid)
        {
            int index;
            for (index = 0; index < this.m_items.Count; index++)
            {
                if (this.m_items[index].Guid == guid)
                {
                    return index;
                }
            }
            return -1;
        }

        public VoiceMessage FindMessage(string sMsgGuid)
        {
            foreach (IVoiceMessageData data in this.m_items)
            {
                if (data.Guid == sMsgGuid)
                {
                    // Returns at the first Guid match. If that item is not a VoiceMessage, the
                    // result is null even when a later item would match.
                    return (data as VoiceMessage);
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the VoiceMessage items with this linked call guid that pass the heard filter
        /// and the folder filter, keeping their list order.
        /// </summary>
        public VoiceMessage FindMessageWithLinkedCall(string sCallGuid, DateTime? dateTime, VoiceMailFolder eFolder, bool bUnheardOnly)
        {
            List<VoiceMessage> list = new List<VoiceMessage>();
            foreach (IVoiceMessageData data in this.m_items)
            {
                VoiceMessage item = data as VoiceMessage;
                if (item != null)
                {
                    if (item.LinkedCallGuid == sCallGuid)
                    {
                        // When bUnheardOnly is true, heard messages are excluded. When it is
                        // false, every message passes.
                        if (!(bUnheardOnly ? item.IsHeard : false))
                        {
                            if (eFolder == VoiceMailFolder.Any || item.Folder == eFolder)
                            {
                                list.Add(item);
                            }
                        }
                    }
                }
            }

            if (list.Count > 0)
            {
                // With a single candidate, or with no time given, the first candidate in list
                // order is returned, whatever its receive time.
                if ((list.Count == 1) || !dateTime.HasValue)
                {
                    return list[0];
                }
                TimeSpan span = new TimeSpan();
                VoiceMessage message = null;
                DateTime time = dateTime.Value;
                foreach (VoiceMessage candidate in list)
                {
                    // Only candidates received at or after the given time count, and the nearest
                    // one wins. For a time of 10:00 and candidates at 9:59, 10:05 and 10:02, the
                    // result is the 10:02 message. On a tie, the earlier one in the list is kept.
                    // If every candidate is earlier than the time, the result is null.
                    if (!(candidate.Received < time))
                    {
                        if (message == null)
                        {
                            span = (TimeSpan)(candidate.Received - time);
                            message = candidate;
                        }
                        else if (span > (candidate.Received - time))
                        {
                            span = (TimeSpan)(candidate.Received - time);
                            message = candidate;
                        }
                    }
                }
                return message;
            }
            return null;
        }

        public List<IVoiceMessageData> getMsgs()
        {
            // Returns the live list, so the caller sees later adds and replacements but not the
            // new list created by ClearItems or by going offline.
            return this.m_items;
        }

        public void UpdateItems(List<IVoiceMessageData> items)
        {
            foreach (IVoiceMessageData data in items)
            {
                // Only items whose Guid is already present are replaced in place. Items with
                // unknown Guids are not added.
                int pos = this.FindMessagePos(data.Guid);
                if (pos != -1)
                {
                    this.m_items[pos] = data;
                }
            }
        }

        public string MailboxID
        {
            get
            {
                return this.m_strMailboxID;
            }
        }

        public MailboxFullness MailboxFullness
        {
            get
            {
                return this.m_eMailboxFullness;
            }
            set
            {
                this.m_eMailboxFullness = value;
            }
        }

        public bool MailBoxOnline
        {
            get
            {
                return this.m_mailboxOnline;
            }
            set
            {
                this.m_mailboxOnline = value;
                // Going offline drops all messages by replacing the list. Going online again does
                // not reload them.
                if (!this.m_mailboxOnline)
                {
                    this.m_items = new List<IVoiceMessageData>();
                }
            }
        }

        public int TotalUnheardCount
        {
            get
            {
                int count = 0;
                foreach (IVoiceMessageData data in this.m_items)
                {
                    // Only unheard messages in the Inbox folder are counted, and unheard messages
                    // in other folders are left out.
                    if ((data.Folder == VoiceMailFolder.Inbox) && !data.IsHeard)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
    }
}
