namespace dravovio
{
    using System;
    using System.Runtime.InteropServices;

    class SHDDEUtil
    {
        private const int APPCMD_CLIENTONLY = 0x00000010;
        private const int APPCLASS_STANDARD = 0x00000000;
        private const int CP_WINUNICODE = 1200;
        private const int TIMEOUT_ASYNC = 65535;

        internal enum DDEErrors
        {
            DMLERR_NO_ERROR = 0,
            DMLERR_ADVACKTIMEOUT = 0x4000,
            DMLERR_BUSY = 0x4001,
            DMLERR_DATAACKTIMEOUT = 0x4002,
            DMLERR_DLL_NOT_INITIALIZED = 0x4003,
            DMLERR_DLL_USAGE = 0x4004,
            DMLERR_EXECACKTIMEOUT = 0x4005,
            DMLERR_INVALIDPARAMETER = 0x4006,
            DMLERR_LOW_MEMORY = 0x4007,
            DMLERR_MEMORY_ERROR = 0x4008,
            DMLERR_NOTPROCESSED = 0x4009,
            DMLERR_NO_CONV_ESTABLISHED = 0x400A,
            DMLERR_POKEACKTIMEOUT = 0x400B,
            DMLERR_POSTMSG_FAILED = 0x400C,
            DMLERR_REENTRANCY = 0x400D,
            DMLERR_SERVER_DIED = 0x400E,
            DMLERR_SYS_ERROR = 0x400F,
            DMLERR_UNADVACKTIMEOUT = 0x4010,
            DMLERR_UNFOUND_QUEUE_ID = 0x4011
        }

        internal enum DDEReturnStatus
        {
            FBUSY = 0x4000,
            FACK = 0x8000,
            FNOTPROCESSED = 0x0000
        }

        internal enum ClipboardFormats
        {
            CF_NONE = 0,
            CF_TEXT = 1,
            CF_BITMAP = 2,
            CF_METAFILEPICT = 3,
            CF_UNICODETEXT = 13
        }

        public enum TransactionType
        {
            XTYP_REGISTER = 0x80B2,
            XTYP_UNREGISTER = 0x80D2,
            XTYP_ADVDATA = 0x4010,
            XTYP_XACT_COMPLETE = 0x8080,
            XTYP_DISCONNECT = 0x80C2,

            XTYP_EXECUTE = 0x4050,
            XTYP_REQUEST = 0x20B0,
            XTYP_POKE = 0x4090
        }

        protected internal delegate IntPtr DDECallback(TransactionType uType, int uFmt, IntPtr hConv, IntPtr hsz1, IntPtr hsz2, IntPtr hdata, IntPtr data1, IntPtr data2);

        [DllImport("user32.dll", EntryPoint = "DdeInitializeW")]
        protected static extern Int32 DdeInitializeW(ref Int32 id, DDECallback cb, Int32 afcmd, Int32 ulres);

        [DllImport("user32.dll", EntryPoint = "DdeUninitialize")]
        private static extern Int32 DdeUninitialize(Int32 id);

        [DllImport("user32.dll", EntryPoint = "DdeConnect")]
        private static extern IntPtr DdeConnect(Int32 idInst, IntPtr hszService, IntPtr hszTopic, IntPtr pCC);

        [DllImport("user32.dll", EntryPoint = "DdeDisconnect")]
        internal static extern Int32 DdeDisconnect(IntPtr hc);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "DdeCreateStringHandleW")]
        private static extern IntPtr DdeCreateStringHandleW(Int32 idInst, string psz, Int32 iCodePage);

        [DllImport("user32.dll", EntryPoint = "DdeFreeStringHandle")]
        private static extern Int32 DdeFreeStringHandle(Int32 idInst, IntPtr hsz);

        [DllImport("user32.dll", EntryPoint = "DdeCreateDataHandle")]
        internal static extern IntPtr DdeCreateDataHandle(Int32 id, byte[] data, Int32 len, Int32 off, IntPtr hszitem, ClipboardFormats wFmt, Int32 flags);

        [DllImport("user32.dll", EntryPoint = "DdeClientTransaction")]
        internal static extern IntPtr DdeClientTransaction(string pData, Int32 cbData, IntPtr hConv, IntPtr hszItem, ClipboardFormats wFmt, TransactionType wType, Int32 dwTimeout, Int32 pdwResult);

        [DllImport("user32.dll", EntryPoint = "DdeGetLastError")]
        internal static extern Int32 DdeGetLastError(Int32 idInst);

        private static readonly DDECallback ddeCallback = new DDECallback(OnDDEExecuted);

        static IntPtr OnDDEExecuted(TransactionType uType, int uFmt, IntPtr hConv, IntPtr hsz1, IntPtr hsz2, IntPtr hdata, IntPtr data1, IntPtr data2)
        {
            return IntPtr.Zero;
        }

        public static void ExecuteDDECommand(string sApp, string sTopic, string sCmd)
        {
            Console.Write("Executing DDE command " + sApp + " " + sTopic + " " + sCmd);

            Int32 inst = 0;
            DDEErrors err = (DDEErrors)DdeInitializeW(ref inst, ddeCallback, APPCMD_CLIENTONLY, 0);
            if (err != DDEErrors.DMLERR_NO_ERROR) {
                Console.Write("DDE init failed. Error code:" + err.ToString());
            }

            IntPtr hszApp = DdeCreateStringHandleW(inst, sApp, CP_WINUNICODE);
            IntPtr hszTopic = DdeCreateStringHandleW(inst, sTopic, CP_WINUNICODE);
            IntPtr hConv = DdeConnect(inst, hszApp, hszTopic, IntPtr.Zero);

            // Free handles when done with them.
            DdeFreeStringHandle(inst, hszApp);
            DdeFreeStringHandle(inst, hszTopic);

            if (hConv == IntPtr.Zero) {
                err = (DDEErrors)DdeGetLastError(inst);
                Console.Write("DDE Connect failed with code: " + err);
                DdeUninitialize(inst);
                return;
            }

            IntPtr lRslt = DdeClientTransaction(sCmd, (sCmd.Length * 2) + 2, hConv, IntPtr.Zero, ClipboardFormats.CF_UNICODETEXT, TransactionType.XTYP_EXECUTE, TIMEOUT_ASYNC, 0);

            if (lRslt == IntPtr.Zero) {
                DDEErrors error = (DDEErrors)DdeGetLastError(inst);
                Console.Write("DDE client transaction failed with code: " + error);
            }

            DdeDisconnect(hConv);
            DdeUninitialize(inst);
        }
    }
}
