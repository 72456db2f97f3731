namespace EvroTro.CAS.Connection
{
    /// <summary>
    /// Result codes that a CASResponse made by the connection itself carries as its response.
    /// </summary>
    public static class CASResultCode
    {
        public const int CAS_SUCCESS = 0;
        // The server's code for bad input data (see CASErrorCode.FormatError).
        public const int CAS_REQUEST_INCORRECT = unchecked((int)0x80000003);
    }
}
