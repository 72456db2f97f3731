namespace EvroTro.PCM.Utils
{
   public enum RedialFilter
   {
      OutboundOnly,
      OutboundAndMissed,
      Everything
   }
}
