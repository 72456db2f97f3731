using Jayrock.Json;

namespace EvroTro.CAS.Api.Voicemail
{
   /// <summary>
   /// Voicemail event names as plain strings; every value ends in "-evt", and comparing against
   /// them only works with the exact spelling.
   /// </summary>
   public static class VoiceMailEventNames
   {
      /// <summary>
      /// The only name without a subject prefix.
      /// </summary>
      public const string Error = "error-evt";
      public const string DownloadLocation = "download-location-evt";
      public const string GreetingSet = "grtg-set-evt";
      /// <summary>
      /// Mailbox events share the mbox- prefix and message events the msg- prefix.
      /// </summary>
      public const string MailboxCreated = "mbox-created-evt";
      public const string MailboxDeleted = "mbox-deleted-evt";
      public const string MailboxStatusChange = "mbox-status-change-evt";
      public const string MailboxOnline = "mbox-online-evt";
      public const string MessageAdded = "msg-added-evt";
      public const string MessageDeleted = "msg-deleted-evt";
      public const string MessageModified = "msg-modified-evt";
      public const string MessageSent = "msg-sent-evt";
      /// <summary>
      /// Playback has start, pause, resume and stop events; recording only start and stop.
      /// </summary>
      public const string PlayingStarted = "play-start-evt";
      public const string PlayingPaused = "play-pause-evt";
      public const string PlayingResumed = "play-resume-evt";
      public const string PlayingStopped = "play-stop-evt";
      public const string RecordingStarted = "record-start-evt";
      public const string RecordingStopped = "record-stop-evt";
      public const string VMCallDropped = "vm-call-drop-evt";
      public const string UploadFileSaved = "upload-file-saved-evt";
      public const string UserActionsChanged = "user-actions-changed-evt";
      public const string AccessibleMailboxesChanged = "accessible-mailboxes-changed-evt";
   }
}
