using System;
using System.Linq;
using System.Text;

namespace UCBAddIn
{
    internal class Win32CredMan
    {

        [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredReadW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        private static extern bool CredRead(string target, CRED_TYPE type, int reservedFlag, out IntPtr CredentialPtr);

        [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        private static extern bool CredWrite([System.Runtime.InteropServices.In] ref Win32CredMan.NativeCredential userCredential, [System.Runtime.InteropServices.In] UInt32 flags);

        [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredFree", SetLastError = true)]
        private static extern bool CredFree([System.Runtime.InteropServices.In] IntPtr cred);

        /// <summary>
        /// The CredentialPersistence structure specifies how to store the credential.
        /// You can store credentials for the current logon session only, for the current 
        /// user, or for all users. 
        /// </summary>
        public enum CRED_PERSIST : uint
        {
            SESSION = 0x1,          // The credential persists for the life of the logon session
            LOCAL_MACHINE = 0x2,      // The credential persists for all subsequent logon sessions on this workstation 
            ENTERPRISE = 0x3       // The credential persists for all subsequent logon sessions on this domain
        }

        /// <summary>
        ///  The standard CRED_TYPE values control the behavior of user interface elements, 
        ///  such as File Explorer and Search program. 
        /// </summary>
        public enum CRED_TYPE : uint
        {
            GENERIC = 0x1,
            DOMAIN_PASSWORD = 0x2,
            DOMAIN_CERTIFICATE = 0x3,
            DOMAIN_VISIBLE_PASSWORD = 0x4,
            GENERIC_CERTIFICATE = 0x5,
            DOMAIN_EXTENDED = 0x6,
            MAXIMUM = 0x7,       // Maximum supported cred type
            MAXIMUM_EX = (MAXIMUM + 1000),   // Allow new applications to run on old OSes
        }

        /// <summary>
        /// The Credential structure represents a credential. 
        /// </summary>
        /// <remarks>
        /// CredentialBlobSize specifies the size, in bytes, of the CredentialBlob array.
        /// Because CredRead converts the unmanaged data to managed data, you cannot use this value to 
        /// determine the actual length of the credentialBlob string.Instead,
        /// use the passwordString.Length property or the following formula: numChars = credentialBlobSize / sizeof(WCHAR). C#
        /// </remarks>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private struct Credential
        {
            public UInt32 Flags;
            public CRED_TYPE Type;
            public string TargetName;
            public string Comment;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
            public UInt32 CredentialBlobSize;
            public string CredentialBlob;
            public CRED_PERSIST Persist;
            public UInt32 AttributeCount;
            public IntPtr Attributes;
            public string TargetAlias;
            public string UserName;
        }

        /// <summary>
        /// The Credential structure represents a credential. 
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private struct NativeCredential
        {
            public uint Flags;
            public CRED_TYPE Type;
            public IntPtr TargetName;
            public IntPtr Comment;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
            public uint CredentialBlobSize;
            public IntPtr CredentialBlob;
            public uint Persist;
            public uint AttributeCount;
            public IntPtr Attributes;
            public IntPtr TargetAlias;
            public IntPtr UserName;

            internal static NativeCredential GetNativeCredential(Credential cred)
            {
                NativeCredential ncred = new NativeCredential();
                ncred.AttributeCount = 0;
                ncred.Attributes = IntPtr.Zero;
                ncred.Comment = IntPtr.Zero;
                ncred.TargetAlias = IntPtr.Zero;
                ncred.Type = cred.Type;
                ncred.Persist = (UInt32)cred.Persist;
                ncred.CredentialBlobSize = cred.CredentialBlobSize;
                ncred.TargetName = System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni(cred.TargetName);
                ncred.CredentialBlob = System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni(cred.CredentialBlob);
                ncred.UserName = System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni(cred.UserName);
                return ncred;
            }

        }

        private sealed class CriticalCredentialHandle : Microsoft.Win32.SafeHandles.CriticalHandleZeroOrMinusOneIsInvalid
        {
            // Set the handle.
            internal CriticalCredentialHandle(IntPtr preexistingHandle)
            {
                SetHandle(preexistingHandle);
            }

            internal Credential GetCredential()
            {
                if (!IsInvalid)
                {
                    // Get the Credential from the mem location
                    NativeCredential ncred = (NativeCredential)System.Runtime.InteropServices.Marshal.PtrToStructure(handle,
                                                                typeof(NativeCredential));

                    // Create a managed Credential type and fill it with data from the native counterpart.
                    Credential cred = new Credential();
                    cred.CredentialBlobSize = ncred.CredentialBlobSize;
                    cred.CredentialBlob = System.Runtime.InteropServices.Marshal.PtrToStringUni(ncred.CredentialBlob, ((int)ncred.CredentialBlobSize) / 2);
                    cred.UserName = System.Runtime.InteropServices.Marshal.PtrToStringUni(ncred.UserName);
                    cred.TargetName = System.Runtime.InteropServices.Marshal.PtrToStringUni(ncred.TargetName);
                    cred.TargetAlias = System.Runtime.InteropServices.Marshal.PtrToStringUni(ncred.TargetAlias);
                    cred.Type = ncred.Type;
                    cred.Flags = ncred.Flags;
                    cred.Persist = (CRED_PERSIST)ncred.Persist;

                    return cred;
                }
                else
                {
                    throw new InvalidOperationException("Invalid CriticalHandle!");
                }
            }

            // Perform any specific actions to release the handle in the ReleaseHandle method.
            // Often, you need to use Pinvoke to make a call into the Win32 API to release the 
            // handle. In this case, however, we can use the Marshal class to release the unmanaged memory.
            override protected bool ReleaseHandle()
            {
                // If the handle was set, free it. Return success.
                if (!IsInvalid)
                {
                    // NOTE: We should also ZERO out the memory allocated to the handle, before free it!!! 
                    // There's nothing we can do about it with this code. 
                    // Free the handle
                    CredFree(handle);
                    // Mark the handle as invalid for future users.
                    SetHandleAsInvalid();
                    return true;
                }
                // Return false. 
                return false;
            }
        }

        public int WriteCred(string key, string user, string secret)
        {
            if (Encoding.Unicode.GetBytes(secret).Length > 512)
            {
                throw new ArgumentOutOfRangeException("The secret message has exceeded 512 bytes.");
            }

            Win32CredMan.Credential credential = new Win32CredMan.Credential() { TargetName = key, UserName = user, CredentialBlob = secret, CredentialBlobSize = (UInt32)Encoding.Unicode.GetBytes(secret).Length, AttributeCount = 0, Attributes = IntPtr.Zero, Comment = null, TargetAlias = null, Type = CRED_TYPE.GENERIC, Persist = CRED_PERSIST.ENTERPRISE };

            NativeCredential pcred = NativeCredential.GetNativeCredential(credential);

            bool written = CredWrite(ref pcred, 0);
            int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pcred.TargetName);
            System.Runtime.InteropServices.Marshal.ZeroFreeCoTaskMemUnicode(pcred.CredentialBlob);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pcred.UserName);

            if (written)
            {
                return 0;
            }
            else
            {
                throw new Exception(string.Format("CredWrite failed with the error code {0}.", lastError));
            }
        }

        public static string ReadCred(string key)
        {
            IntPtr nCredPtr;
            string cred = null;

            bool read = CredRead(key, CRED_TYPE.GENERIC, 0, out nCredPtr);
            int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();

            if (read)
            {
                using (CriticalCredentialHandle critCred = new CriticalCredentialHandle(nCredPtr))
                {
                    Win32CredMan.Credential credential = critCred.GetCredential();
                    cred = credential.CredentialBlob;
                }
            }
            else
            {
                cred = string.Empty;
                if (lastError != 1168) // Element not found
                {
                    throw new Exception(string.Format("ReadCred failed with the error code {0}.", lastError));
                }
            }

            return cred;
        }
    }
}
