namespace EvroTro.PCM.Utils
{
   public enum TelephonyPresenceService
   {
      /// <summary>
      /// Do not need phone status.
      /// </summary>
      None = 0,
      /// <summary>
      /// Need available, semi-available, and unavailable state only.
      /// </summary>
      Basic,
      /// <summary>
      /// Need available, busy, ringing, etc.
      /// </summary>
      Detailed
   }
}
