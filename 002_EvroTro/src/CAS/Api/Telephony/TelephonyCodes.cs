/*
 * Telephony error codes, all three lying in 0xF0000013 to 0xF0000015.
 */
namespace EvroTro.CAS.Api.Telephony
{
    public enum TelephonyCodes : uint
    {
        E_TEL_INSUFFICIENT_ACCESS_LEVEL = 0xF0000013,
        E_TEL_UNKNOWN_EXT_CONTEXT = 0xF0000014,
        E_TEL_UNSUPPORTED_REQUEST = 0xF0000015
    }
}
