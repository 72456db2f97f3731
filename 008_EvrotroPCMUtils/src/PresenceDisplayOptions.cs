namespace EvroTro.PCM.Utils
{
   public enum PresenceDisplayOptions
   {
      DualPresence,
      CombinedPresence,
      MostAvailable,
      LeastAvailable
   }
}
