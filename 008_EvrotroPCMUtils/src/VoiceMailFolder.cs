namespace EvroTro.PCM.Utils
{
   public enum VoiceMailFolder
   {
      New,
      Saved,
      Sent,
      Deleted,
      Any = -1
   }
}
