/*
 * Hands a mail message with its attachments to the mail client through Simple MAPI, as the mail
 * page uses it: the subject and body at construction, then Recipients, Files and ShowDialog.
 * ShowDialog calls MAPISendMail with the client's own compose dialog on a thread of its own in a
 * single-threaded apartment, as MAPI wants, and returns at once, so the wizard stays responsive
 * while the mail client has the message; the thread keeps the program running until the client
 * is done. A failure is shown in a message box with the text for its MAPI code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using SendClientLogs.Properties;

namespace SendClientLogs
{
    public class MapiMailMessage
    {
        #region MAPI declarations

        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;
        private const int MAPI_TO = 1;
        private const int SUCCESS_SUCCESS = 0;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string pathName;
            public string fileName;
            public IntPtr fileType;
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, int flags, int reserved);

        #endregion

        #region Class variables

        private readonly string m_sSubject;
        private readonly string m_sBody;
        private readonly List<string> m_recipients = new List<string>();
        private readonly List<string> m_files = new List<string>();

        #endregion

        #region Constructors

        public MapiMailMessage(string subject, string body)
        {
            m_sSubject = subject;
            m_sBody = body;
        }

        #endregion

        /// <summary>
        /// The addresses the message goes to.
        /// </summary>
        public List<string> Recipients
        {
            get { return m_recipients; }
        }

        /// <summary>
        /// The full paths of the files attached to the message.
        /// </summary>
        public List<string> Files
        {
            get { return m_files; }
        }

        /// <summary>
        /// Opens the message in the mail client.
        /// </summary>
        public void ShowDialog()
        {
            Thread thread = new Thread(SendMail);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private void SendMail()
        {
            MapiMessage message = new MapiMessage();
            message.subject = m_sSubject;
            message.noteText = m_sBody;
            message.recipCount = m_recipients.Count;
            message.recips = AllocArray(m_recipients, address => new MapiRecipDesc { recipClass = MAPI_TO, name = address, address = "SMTP:" + address });
            message.fileCount = m_files.Count;
            // Position -1 leaves the attachment's place in the body to the mail client.
            message.files = AllocArray(m_files, path => new MapiFileDesc { position = -1, pathName = path, fileName = Path.GetFileName(path) });

            int error;
            try
            {
                error = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
            }
            catch (DllNotFoundException)
            {
                error = -1;
            }
            finally
            {
                FreeArray<MapiRecipDesc>(message.recips, message.recipCount);
                FreeArray<MapiFileDesc>(message.files, message.fileCount);
            }

            if (error != SUCCESS_SUCCESS)
            {
                MessageBox.Show(ErrorText(error) + " " + string.Format(LocalizableStrings.IDS_MAPI_E_CODE, error),
                    LocalizableStrings.SendMailError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Lays the entries out in one native block, as MAPI reads its arrays; none gives no block.
        /// </summary>
        private static IntPtr AllocArray<T>(List<string> items, Func<string, T> entry)
        {
            if (items.Count == 0)
                return IntPtr.Zero;
            int size = Marshal.SizeOf(typeof(T));
            IntPtr block = Marshal.AllocHGlobal(size * items.Count);
            for (int i = 0; i < items.Count; i++)
                Marshal.StructureToPtr(entry(items[i]), block + i * size, false);
            return block;
        }

        private static void FreeArray<T>(IntPtr block, int count)
        {
            if (block == IntPtr.Zero)
                return;
            int size = Marshal.SizeOf(typeof(T));
            for (int i = 0; i < count; i++)
                Marshal.DestroyStructure(block + i * size, typeof(T));
            Marshal.FreeHGlobal(block);
        }

        /// <summary>
        /// The text for a MAPI error code (-1: no MAPI library).
        /// </summary>
        private static string ErrorText(int error)
        {
            switch (error)
            {
                case -1: return LocalizableStrings.IDS_MAPI_E_NO_LIBRARY;
                case 1: return LocalizableStrings.IDS_MAPI_USER_ABORT;
                case 2: return LocalizableStrings.IDS_MAPI_E_FAILURE;
                case 3: return LocalizableStrings.IDS_MAPI_E_LOGIN_FAILURE;
                case 4: return LocalizableStrings.IDS_MAPI_E_DISK_FULL;
                case 5: return LocalizableStrings.IDS_MAPI_E_INSUFFICIENT_MEMORY;
                case 8: return LocalizableStrings.IDS_MAPI_E_TOO_MANY_SESSIONS;
                case 9: return LocalizableStrings.IDS_MAPI_E_TOO_MANY_FILES;
                case 10: return LocalizableStrings.IDS_MAPI_E_TOO_MANY_RECIPIENTS;
                case 11: return LocalizableStrings.IDS_MAPI_E_ATTACHMENT_NOT_FOUND;
                case 12: return LocalizableStrings.IDS_MAPI_E_ATTACHMENT_OPEN_FAILURE;
                case 13: return LocalizableStrings.IDS_MAPI_E_ATTACHMENT_WRITE_FAILURE;
                case 14: return LocalizableStrings.IDS_MAPI_E_UNKNOWN_RECIPIENT;
                case 15: return LocalizableStrings.IDS_MAPI_E_BAD_RECIPTYPE;
                case 16: return LocalizableStrings.IDS_MAPI_E_NO_MESSAGES;
                case 17: return LocalizableStrings.IDS_MAPI_E_INVALID_MESSAGE;
                case 18: return LocalizableStrings.IDS_MAPI_E_TEXT_TOO_LARGE;
                case 19: return LocalizableStrings.IDS_MAPI_E_INVALID_SESSION;
                case 20: return LocalizableStrings.IDS_MAPI_E_TYPE_NOT_SUPPORTED;
                case 21: return LocalizableStrings.IDS_MAPI_E_AMBIGUOUS_RECIPIENT;
                case 22: return LocalizableStrings.IDS_MAPI_E_MESSAGE_IN_USE;
                case 23: return LocalizableStrings.IDS_MAPI_E_NETWORK_FAILURE;
                case 24: return LocalizableStrings.IDS_MAPI_E_INVALID_EDITFIELDS;
                case 25: return LocalizableStrings.IDS_MAPI_E_INVALID_RECIPS;
                case 26: return LocalizableStrings.IDS_MAPI_E_NOT_SUPPORTED;
                default: return LocalizableStrings.IDS_MAPI_E_ERROR;
            }
        }
    }
}
