namespace EvroTro.PCM.Utils
{
   public enum VoiceMailFolder
   {
      New,
      Saved,
      Sent,
      Deleted,
      Any = -1,

      // The names that callers of other versions give these values.
      Inbox = New,
      VoiceMailStore = New,
      Locked = Saved,
      DeletedStore = Deleted
   }
}
