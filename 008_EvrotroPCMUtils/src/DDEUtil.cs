/*
 * Sends one command string to a running DDE server as a client, through P/Invoke calls into the
 * Windows DDE management library in user32. ExecuteDDECommand follows a fixed sequence:
 * initialize, create string handles for service and topic, connect, free the handles, run an
 * XTYP_EXECUTE transaction, then disconnect and uninitialize. Failures are written to the trace
 * log rather than thrown, so callers get no result back. The static callback answers every
 * transaction with a null handle, because DdeInitializeW still needs a callback even for a
 * client-only instance.
 */
using System;
using System.Runtime.InteropServices;

namespace EvroTro.PCM.Utils
{
    public class DDEUtil
    {
        /// <summary>
        /// Passed as the wFmt argument; only CF_UNICODETEXT is used here, matching the UTF-16
        /// string that the Unicode marshaling of DdeClientTransaction produces.
        /// </summary>
        internal enum ClipboardFormats
        {
            CF_NONE = 0, // Defined by me
            CF_TEXT = 1,
            CF_BITMAP = 2,
            CF_METAFILEPICT = 3,
            CF_UNICODETEXT = 13
        };

        protected internal delegate IntPtr DDECallback(TransactionType uType, int uFmt, IntPtr hConv, IntPtr hsz1, IntPtr hsz2, IntPtr hdata, IntPtr data1, IntPtr data2);

        /// <summary>
        /// Values after the first follow on from 0x4000 in declaration order, so inserting or
        /// reordering a member shifts every later code.
        /// </summary>
        internal enum DDEErrors
        {
            DMLERR_NO_ERROR = 0, // Defined by me
            DMLERR_ADVACKTIMEOUT = 0x4000,
            DMLERR_BUSY,
            DMLERR_DATAACKTIMEOUT,
            DMLERR_DLL_NOT_INITIALIZED,
            DMLERR_DLL_USAGE,
            DMLERR_EXECACKTIMEOUT,
            DMLERR_INVALIDPARAMETER,
            DMLERR_LOW_MEMORY,
            DMLERR_MEMORY_ERROR,
            DMLERR_NOTPROCESSED,
            DMLERR_NO_CONV_ESTABLISHED,
            DMLERR_POKEACKTIMEOUT,
            DMLERR_POSTMSG_FAILED,
            DMLERR_REENTRANCY,
            DMLERR_SERVER_DIED,
            DMLERR_SYS_ERROR,
            DMLERR_UNADVACKTIMEOUT,
            DMLERR_UNFOUND_QUEUE_ID,
        };

        internal enum DDEReturnStatus
        {
            FBUSY = 0x4000,
            FACK = 0x8000,
            FNOTPROCESSED = 0x0
        }

        public enum TransactionType
        {
            XTYP_REGISTER = 0x80A2,
            XTYP_UNREGISTER = 0x80D2,
            XTYP_ADVDATA = 0x4010,
            XTYP_XACT_COMPLETE = 0x8080,
            XTYP_DISCONNECT = 0x80C2,
            XTYP_EXECUTE = 0x4050,
            XTYP_REQUEST = 0x20B0,
            XTYP_POKE = 0x4090
        };

        [DllImport("user32.dll")]
        protected static extern int DdeInitializeW(ref int id, DDECallback cb, int afcmd, int ulres);

        [DllImport("user32.dll")]
        static extern int DdeUninitialize(int id);

        [DllImport("user32.dll")]
        static extern IntPtr DdeConnect(int idInst, IntPtr hszService, IntPtr hszTopic, IntPtr pCC);

        [DllImport("user32.dll")]
        internal static extern int DdeDisconnect(IntPtr hc);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr DdeCreateStringHandleW(int idInst, string psz, int iCodePage);

        [DllImport("user32.dll")]
        static extern int DdeFreeStringHandle(int idInst, IntPtr hsz);

        [DllImport("user32.dll")]
        internal static extern IntPtr DdeCreateDataHandle(int id, byte[] data, int len, int off, IntPtr hszitem, ClipboardFormats wFmt, int flags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr DdeClientTransaction(string pData, int cbData, IntPtr hConv, IntPtr hszItem, ClipboardFormats wFmt, TransactionType wType, int dwTimeout, int pdwResult);

        [DllImport("user32.dll")]
        internal static extern int DdeGetLastError(int idInst);

        const int APPCMD_CLIENTONLY = (0x00000010);
        const int APPCLASS_STANDARD = (0x00000000);
        const int CP_WINUNICODE = 1200;
        const int TIMEOUT_ASYNC = 0xFFFF;

        /// <summary>
        /// Held in a static field so the delegate stays reachable while native code may call it; a
        /// delegate created inline for the call could be garbage-collected while DDEML still holds
        /// its function pointer.
        /// </summary>
        private static readonly DDECallback ddeCallback = new DDECallback(OnDDEExecuted);

        private static IntPtr OnDDEExecuted(TransactionType uType, int uFmt,
            IntPtr hConv, IntPtr hsz1, IntPtr hsz2, IntPtr hdata,
            IntPtr data1, IntPtr data2)
        {
            return IntPtr.Zero;
        }

        public static void ExecuteDDECommand(string sApp, string sTopic, string sCmd)
        {
            EvroTro.Tracing.ShoreTrace.TraceLn("Executing DDE command " + sApp + " " + sTopic + " " + sCmd);

            // DdeInitializeW needs the id to be zero on entry to create a new instance, and it
            // fills in the id used by every later call.
            int idInst = 0; // explicitly zero
            DDEErrors err = (DDEErrors)DdeInitializeW(ref idInst, ddeCallback, APPCMD_CLIENTONLY, 0);
            // A failed initialization is only traced; the method goes on with whatever id came
            // back.
            if (err != DDEErrors.DMLERR_NO_ERROR)
            {
                EvroTro.Tracing.ShoreTrace.TraceLn("DDE init failed. Error code:" + err.ToString());
            }

            IntPtr hszApp = DdeCreateStringHandleW(idInst, sApp, CP_WINUNICODE);
            IntPtr hszTopic = DdeCreateStringHandleW(idInst, sTopic, CP_WINUNICODE);
            IntPtr hConv;

            // Connect to a DDE server
            hConv = DdeConnect(idInst, hszApp, hszTopic, (IntPtr)0);

            // The string handles are only needed for the connect call, so they are released right
            // away on both the success and the failure path.
            DdeFreeStringHandle(idInst, hszApp);
            DdeFreeStringHandle(idInst, hszTopic);

            // A zero conversation handle means no server answered for this service and topic; the
            // instance is uninitialized before returning.
            if (hConv == IntPtr.Zero)
            {
                DDEErrors derr = (DDEErrors)DdeGetLastError(idInst);
                EvroTro.Tracing.ShoreTrace.TraceLn("DDE Connect failed with code: " + derr);
                DdeUninitialize(idInst);
                return;
            }

            // Execute the command on the DDE server
            if (DdeClientTransaction(sCmd, (sCmd.Length * 2) + 2, hConv,
                             IntPtr.Zero, ClipboardFormats.CF_UNICODETEXT, TransactionType.XTYP_EXECUTE, TIMEOUT_ASYNC, 0) == (IntPtr)0)
            {
                // Reached when the transaction returns a zero handle. The byte count passed above
                // is two bytes per UTF-16 character plus two for the terminating null; for
                // example, "abc" gives 3*2+2 = 8.
                DDEErrors derr = (DDEErrors)DdeGetLastError(idInst);
                EvroTro.Tracing.ShoreTrace.TraceLn("DDE client transaction failed with code: " + derr);
            }

            // Disconnect and uninitialize run whether or not the transaction succeeded,
            // conversation first and then the instance that owns it.
            DdeDisconnect(hConv);
            DdeUninitialize(idInst);
        }
    }
}
