/*
 * Contact search result codes; zero means success and the failures have the top bit set.
 */
namespace EvroTro.CAS.Api.ContactSearch
{
   public enum ContactSearchCodes : uint
   {
      E_FIND_SUCCESS = 0x00000000,
      E_FIND_INSUFFICIENT_ACCESS_LEVEL = 0x80000004,
      E_FIND_UNKNOWN_EXT = 0x80000008,
      E_FIND_UNSUPPORTED_REQUEST = 0x80000009
   }
}
