/*
 * Sends strings between windows with WM_COPYDATA. The string is copied into an unmanaged UTF-16
 * buffer, and a COPYDATASTRUCT pointing at that buffer is marshalled into a second block.
 * USER32.SendMessage delivers it, and both blocks are freed once the call returns. SendMessage and
 * SendStringMessage do the same work. HandleStringMessage is the receiving side and reads the
 * string back out of a message's LParam.
 */
using ST.PInvoke;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace ScreenshotCaptureWithMouse.ScreenCapture
{
    class COPYDATA
    {
        /// <summary>
        /// Allocates unmanaged memory the size of the structure and copies the value into it. The
        /// caller owns the block and must release it with IntPtrFree.
        /// </summary>
        public static IntPtr IntPtrAlloc<T>(T param)
        {
            IntPtr retval = Marshal.AllocHGlobal(Marshal.SizeOf(param));
            Marshal.StructureToPtr(param, retval, false);
            return retval;
        }

        /// <summary>
        /// After freeing, the caller's variable is set to zero, so freeing the same variable again
        /// throws instead of freeing twice.
        /// </summary>
        public static void IntPtrFree(ref IntPtr preAllocated)
        {
            if (IntPtr.Zero == preAllocated)
                throw (new NullReferenceException("Go Home"));

            Marshal.FreeHGlobal(preAllocated);
            preAllocated = IntPtr.Zero;
        }

        public static void SendMessage(IntPtr hWnd, string str)
        {
            IntPtr p = Marshal.StringToHGlobalUni(str);
            // cbData counts bytes, including the terminating null. For example, "abc" gives (3 +
            // 1) * 2 = 8.
            IntPtr lp = IntPtrAlloc(new COPYDATASTRUCT
            {
                //Used for notifications if necessary.
                dwData = IntPtr.Zero,
                lpData = p,
                cbData = (str.Length + 1) * 2
            });
            // SendMessage does not return until the target window has handled WM_COPYDATA. That is
            // why the buffers can be freed on the next lines; the receiver must copy the data
            // while handling the message.
            USER32.SendMessage(hWnd, WM_COPYDATA, IntPtr.Zero, lp);
            IntPtrFree(ref lp);

            //Our IntPtr must be free to avoid a Memory Leak
            IntPtrFree(ref p);
        }



        public static void SendStringMessage(IntPtr hWnd, string str)
        {
            IntPtr pCopyDataStruct = Marshal.StringToHGlobalUni(str);
            int cbData = (str.Length + 1) * 2;//Pass the character count in Bytes.
            IntPtr lpCopyDataStruct = IntPtrAlloc(new COPYDATASTRUCT
            {
                //Used for notifications if necessary.
                dwData = IntPtr.Zero,
                lpData = pCopyDataStruct,
                cbData = cbData
            });
            USER32.SendMessage(hWnd, WM_COPYDATA, IntPtr.Zero, lpCopyDataStruct);
            IntPtrFree(ref lpCopyDataStruct);
            IntPtrFree(ref pCopyDataStruct);
        }

        /// <summary>
        /// The string is read as null-terminated UTF-16 from the sender's buffer. The pointer is
        /// only valid while this message is being handled.
        /// </summary>
        public static string HandleStringMessage(ref Message m)
        {
            COPYDATASTRUCT mystr = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));
            return Marshal.PtrToStringUni(mystr.lpData);
        }


        public const int WM_COPYDATA = 0x004A;
    }
}
