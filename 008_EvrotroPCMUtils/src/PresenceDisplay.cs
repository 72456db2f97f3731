namespace EvroTro.PCM.Utils
{
   public enum PresenceDisplay
   {
      InstantMessaging,
      Telephony,
      Both,
      Combined,
      None
   }
}
