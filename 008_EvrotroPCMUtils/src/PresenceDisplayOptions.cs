namespace EvroTro.PCM.Utils
{
   public enum PresenceDisplayOptions
   {
      DualPresence,
      CombinedPresence,
      MostAvailable,
      LeastAvailable,

      // Names of other versions that mean none of the values above: new values.
      Icon = 4
   }
}
