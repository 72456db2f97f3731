/*
 * Four indicator states, with Unknown as the zero default.
 */
namespace EvroTro.CAS.Api.Outlook
{
   public enum CHMIndicator
   {
      Unknown = 0,
      Available = 1,
      Busy = 2,
      NotAvailable = 3
   }
}
