/*
 * The answers a CAS request can get from the connection, as the audio players read them: no error,
 * no answer at all (the connection failed: the client's -1), or the server's refusal codes for a
 * download that is not allowed or finds nothing. CASCMErrorLogger traces an answer that is an error.
 */
using EvroTro.CAS.Definitions;
using EvroTro.Tracing;

namespace EvroTro.PCM.Controls
{
    public enum CASCMErrors
    {
        NO_ERR = 0,
        CONNECTION_FAIL = -1,
        NOT_AUTHORIZED = unchecked((int)CASVMErrors.E_CASVM_INACCESSIBLE_MBOX),
        DL_NO_MSG = unchecked((int)CASVMErrors.CSIS_VMMESSAGE_NOTFOUND),
        DL_NO_DEFAULT_FILE = unchecked((int)CASVMErrors.E_CASVM_MISSING_FILE)
    }

    public static class CASCMErrorLogger
    {
        /// <summary>Traces the answer if it is an error.</summary>
        public static void LogCASErrorIf(CASCMErrors eError)
        {
            if (eError != CASCMErrors.NO_ERR)
            {
                ShoreTrace.TraceLn(string.Format("[CASCMErrorLogger]CAS error {0} (0x{1:X8})", eError, (int)eError));
            }
        }
    }
}
