namespace EvroTro.PCM.Utils
{
   public enum PresenceDisplay
   {
      InstantMessaging,
      Telephony,
      Both,
      Combined,
      None,

      // The names that callers of other versions give these values.
      IM = InstantMessaging
   }
}
