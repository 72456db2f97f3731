/*
 * Result codes of CAS admin requests: 0 is success, and errors have the top bit set.
 */
namespace EvroTro.CAS.Api.Admin
{
    public enum AdminCodes : uint
    {
        E_CAS_ADMIN_SUCCESS = 0x00000000,
        E_CAS_ADMIN_LIST_TOO_LONG = 0x80000001,
        E_CAS_ADMIN_NO_LIST = 0x80000002,
        E_CAS_ADMIN_GRP_OP_IN_PROGRESS = 0x80000003,
        E_CAS_ADMIN_GRP_OP_NO_CMD = 0x80000004
    }
}
