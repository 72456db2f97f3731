/*
 * Availability levels with values 0 to 3: Unknown, NotAvailable, SemiAvailable, Available.
 */
namespace EvroTro.PCM.Utils
{
   public enum PresenceState
   {
      Unknown,
      NotAvailable,
      SemiAvailable,
      Available
   }
}
