/*
 * Plays, records and positions wave files through a native client library that comes as a 32-bit
 * and a 64-bit DLL. WaveAPI32 and WaveAPI64 declare the same stdcall entry points against each
 * DLL, and WaveAPI wraps every one with a per-call bitness check that forwards to the matching
 * class. DllImport loads a library on its first call, so a process loads only the DLL its wrappers
 * pick. Native status codes come back as WASTAT values and positioning modes go in as WAPOS
 * values, both matched to the native side by number.
 */
using System;
using System.Runtime.InteropServices;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// These imports set no CharSet, so strings are passed as ANSI, and bool results are read as a
    /// four-byte Win32 BOOL.
    /// </summary>
    public class WaveAPI32
    {
        /// <summary>
        /// The native code writes the length into the caller's variable through the ref parameter.
        /// </summary>
        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WavePlayFileBegin(string szFileName,ref uint pwdDataLength );

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WavePlayFilePosition(string szFilename, uint dwPosition, ref uint pwdDataLength);

        /// <summary>
        /// Truncate is passed as a plain int, and the recording limit as an unsigned count of
        /// seconds.
        /// </summary>
        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveRecordFileBegin(string szFileName, int Truncate, uint dwRecordSeconds);

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileEnd();

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFilePause();

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileGetCurrentPos(ref int pnCurPos);

        /// <summary>
        /// The offset goes in unsigned, while the position written back is signed.
        /// </summary>
        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFilePosition(uint dwOffset, WaveAPI.WAPOS WAPos, ref int plCurPos);

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileResume();

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileWaitForEnd();

        /// <summary>
        /// Besides the returned status, fills an extra unsigned value through the ref argument.
        /// </summary>
        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileGetLatestError(ref uint pwdInffo);

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WavePlayerBusy();

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WavePlayerInstalled();

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WaveRecorderBusy();

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WaveRecorderInstalled();

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WaveFilePaused();

        [DllImport("s_wavapi_client.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileLength(string szFileName, ref uint pwdDataLength);
    }

    /// <summary>
    /// Same signatures as WaveAPI32, bound to the 64-bit DLL. A change to one declaration must be
    /// made in both classes and in the WaveAPI wrapper.
    /// </summary>
    public class WaveAPI64
    {
        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WavePlayFileBegin(string szFileName, ref uint pwdDataLength);

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WavePlayFilePosition(string szFilename, uint dwPosition, ref uint pwdDataLength);

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveRecordFileBegin(string szFileName, int Truncate, uint dwRecordSeconds);

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileEnd();

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFilePause();

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileGetCurrentPos(ref int pnCurPos);

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFilePosition(uint dwOffset, WaveAPI.WAPOS WAPos, ref int plCurPos);

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileResume();

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileWaitForEnd();

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileGetLatestError(ref uint pwdInffo);

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WavePlayerBusy();

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WavePlayerInstalled();

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WaveRecorderBusy();

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WaveRecorderInstalled();

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WaveFilePaused();

        [DllImport("s_wavapi_client_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern WaveAPI.WASTAT WaveFileLength(string szFileName, ref uint pwdDataLength);
    }


    /// <summary>
    /// Each wrapper repeats the same check and forwards its arguments, ref values included, so
    /// results written by the native call reach the caller's variable.
    /// </summary>
    public class WaveAPI
    {
        #region Enums       
        /// <summary>
        /// Begin is 0, Current 1 and End 2, and these numbers are what the native side receives.
        /// Byte is a second name for 0.
        /// </summary>
        public enum WAPOS { Begin,Current,End,
            // The names that callers of other versions give these values.
            Byte = Begin }
        /// <summary>
        /// Values follow declaration order, from OK at 0 to WaveInStartFailed at 26. Native returns
        /// are read by number, so inserting or reordering members would change the meaning of every
        /// later code.
        /// </summary>
        public enum WASTAT
        {
            OK,
            Busy,
            EOF,
            CantAllocMem,
            CantCreateEvent,
            CantCreateThread,
            CantMakeRunnableString,
            InvalidHandle,
            MMIOCantCreateHeader,
            MMIOCantWriteHeader,
            MMIOCantReadHeader,
            MMIOInvalidHeader,
            MMIOOpenFailed,
            MMIOPositionFailed,
            MMIOReadFailed,
            MMIOUnsupportedFormat,
            MMIOWriteFailed,
            NotBusy,
            TimeLimitReached,
            FileEmpty,
            CantCreateFile,
            CantWriteFile,
            FormatNotSupported,
            InternalError,
            WaveInAddBufferFailed,
            WaveInOpenFailed,
            WaveInStartFailed,

            // The names that callers of other versions give these values.
            ERR_BUSY = Busy,
            /// <summary>
            /// ERR_BUSY equals 1 and ERR_INVALIDFILEFORMAT equals 11, so a comparison against
            /// either name matches the same native code as its counterpart.
            /// </summary>
            ERR_INVALIDFILEFORMAT = MMIOInvalidHeader
        }
        #endregion Enums
        
        // Use the 64-bit DLL only in a 64-bit process; its exports match the 32-bit one
        static bool Is64BitProcess { get { return System.Environment.Is64BitProcess; } }

        /// <summary>
        /// The check runs on each call, not once. Environment.Is64BitProcess cannot change while
        /// the process runs, so every call in one process takes the same branch.
        /// </summary>
        public static WASTAT WavePlayFileBegin(String szFileName, ref UInt32 pwdDataLength)
        {
            if (Is64BitProcess)
                return WaveAPI64.WavePlayFileBegin(szFileName, ref pwdDataLength);
            return WaveAPI32.WavePlayFileBegin(szFileName, ref pwdDataLength);            
        }

        public static WASTAT WavePlayFilePosition(String szFilename, UInt32 dwPosition, ref UInt32 pwdDataLength)
        {
            if (Is64BitProcess)
                return WaveAPI64.WavePlayFilePosition(szFilename, dwPosition, ref pwdDataLength);
            return WaveAPI32.WavePlayFilePosition(szFilename, dwPosition, ref pwdDataLength);  
        }

        public static WASTAT WaveRecordFileBegin(String szFileName, Int32 Truncate, UInt32 dwRecordSeconds)
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveRecordFileBegin(szFileName, Truncate, dwRecordSeconds);
            return WaveAPI32.WaveRecordFileBegin(szFileName, Truncate, dwRecordSeconds);
        }

        public static WASTAT WaveFileEnd()
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveFileEnd();
            return WaveAPI32.WaveFileEnd();
        }

        public static WASTAT WaveFilePause()
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveFilePause();
            return WaveAPI32.WaveFilePause();
        }

        public static WASTAT WaveFileGetCurrentPos(ref Int32 pnCurPos)
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveFileGetCurrentPos(ref pnCurPos);
            return WaveAPI32.WaveFileGetCurrentPos(ref pnCurPos);
        }

        /// <summary>
        /// WAPos is passed by its numeric value, 0 to 2, and plCurPos is written back by the native
        /// call.
        /// </summary>
        public static WASTAT WaveFilePosition(UInt32 dwOffset, WAPOS WAPos, ref Int32 plCurPos)
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveFilePosition(dwOffset, WAPos, ref plCurPos);
            return WaveAPI32.WaveFilePosition(dwOffset, WAPos, ref plCurPos);
        }

        public static WASTAT WaveFileResume()
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveFileResume();
            return WaveAPI32.WaveFileResume();
        }

        public static WASTAT WaveFileWaitForEnd()
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveFileWaitForEnd();
            return WaveAPI32.WaveFileWaitForEnd();
        }

        /// <summary>
        /// Returns the status and also passes a separate unsigned value back through pwdInffo.
        /// </summary>
        public static WASTAT WaveFileGetLatestError(ref UInt32 pwdInffo)
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveFileGetLatestError(ref pwdInffo);
            return WaveAPI32.WaveFileGetLatestError(ref pwdInffo);
        }

        public static WASTAT WaveFileLength(String szFileName, ref UInt32 pwdDataLength)
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveFileLength(szFileName, ref pwdDataLength);
            return WaveAPI32.WaveFileLength(szFileName, ref pwdDataLength);
        }

        /// <summary>
        /// The bool queries return their answer directly, with no WASTAT code.
        /// </summary>
        public static bool WavePlayerBusy()
        {
            if (Is64BitProcess)
                return WaveAPI64.WavePlayerBusy();
            return WaveAPI32.WavePlayerBusy();
        }

        public static bool WavePlayerInstalled()
        {
            if (Is64BitProcess)
                return WaveAPI64.WavePlayerInstalled();
            return WaveAPI32.WavePlayerInstalled();
        }

        public static bool WaveRecorderBusy()
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveRecorderBusy();
            return WaveAPI32.WaveRecorderBusy();
        }

        public static bool WaveRecorderInstalled()
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveRecorderInstalled();
            return WaveAPI32.WaveRecorderInstalled();
        }

        /// <summary>
        /// An entry point added to the two import classes needs a matching wrapper like this one
        /// before callers can reach it by bitness.
        /// </summary>
        public static bool WaveFilePaused()
        {
            if (Is64BitProcess)
                return WaveAPI64.WaveFilePaused();
            return WaveAPI32.WaveFilePaused();
        }
    }
}
