/*
 * Key strings for voicemail JSON data; several member names differ from their keys, so search by
 * the string when tracing a field.
 */
using System;

namespace EvroTro.CAS.Api.Voicemail
{
   public static class VoiceMailFields
   {
      public const string Action = "action";
      /// <summary>
      /// Each Canonical variant adds "-canonical" to its base key, as with addr and addr-canonical
      /// or number and number-canonical.
      /// </summary>
      public const string Address = "addr";
      public const string AddressCanonical = "addr-canonical";
      /// <summary>
      /// List keys end in -list, e.g. addr-list and bad-addr-list, while the two mailbox lists end
      /// in -mbox-list.
      /// </summary>
      public const string AddressList = "addr-list";
      public const string BadAddressList = "bad-addr-list";
      public const string CallID = "call-id";
      public const string ContactPoints = "contact-points";
      public const string DownloadDuration = "download-duration";
      public const string DropCall = "drop-call";
      /// <summary>
      /// Duration's key carries the unit: dur-msec.
      /// </summary>
      public const string Duration = "dur-msec";
      public const string Error = "error";
      public const string Field = "field";
      public const string Filename = "filename";
      /// <summary>
      /// Folder and Messages keys add a vm- prefix that the member names lack.
      /// </summary>
      public const string Folder = "vm-folder";
      public const string FullMailboxList = "full-mbox-list";
      public const string Greeting = "grtg-type";
      public const string HasMailbox = "has-mbox";
      public const string Heard = "heard";
      public const string ID = "id";
      public const string IncludeOriginal = "inc-orig";
      public const string Location = "location";
      public const string MailboxID = "mbox-id";
      public const string MessageFlags = "msg-flags";
      public const string MessageFormat = "msg-format";
      public const string MessageID = "msg-id";
      /// <summary>
      /// MessageID and MessageIDs differ only by the trailing s, in both name and key.
      /// </summary>
      public const string MessageIDs = "msg-ids";
      public const string Messages = "vm-messages";
      public const string Name = "name";
      public const string NoMailboxList = "no-mbox-list";
      public const string Number = "number";
      public const string NumberCanonical = "number-canonical";
      public const string Online = "online";
      public const string PDLNumber = "pdl-num";
      public const string Position = "pos";
      public const string RelativePosition = "rel-pos";
      /// <summary>
      /// Received maps to rcvd-timestamp and ReceivedLocalTime to rcvd-localtime, two separate
      /// keys.
      /// </summary>
      public const string Received = "rcvd-timestamp";
      public const string ReceivedLocalTime = "rcvd-localtime";
      public const string Recipients = "recipients-list";
      public const string RecordingID = "rec-id";
      public const string RequestSequenceID = "req-sequence-id";
      public const string Response = "response";
      public const string SenderCanonical = "sender-canonical";
      public const string SenderHasMailbox = "sender-has-mbox";
      public const string SenderName = "sender-name";
      public const string SenderNumber = "sender-number";
      public const string Senders = "senders-list";
      public const string SendProperties = "send-props";
      public const string SessionID = "session-id";
      public const string StartPosition = "start-pos";
      public const string Subject = "subject";
      public const string Type = "type";
      public const string Value1 = "value1";
   }
}
