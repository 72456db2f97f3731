namespace EvroTro.PCM.Utils
{
   public enum RedialFilter
   {
      OutboundOnly,
      OutboundAndMissed,
      Everything,

      // The names that callers of other versions give these values.
      Outbound = OutboundOnly
   }
}
