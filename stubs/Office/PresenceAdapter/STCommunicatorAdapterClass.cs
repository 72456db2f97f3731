// Stand-in for the Office presence adapter (STCommunicatorAdapterClass, the native COM server
// OutlookPresenceProvider.dll that Office loads), which isn't here. It plays Office's side: once the
// provider hands it its ISTCommunicator, it follows a script file, whose lines name the calls Office
// makes (one call a line, run in order; lines added later are run as they come), and it records each
// call the provider makes on it, and what Office's calls returned, one line each in a record file.
// While it has the provider, Office's registry value HKCU\Software\IM Providers\Communicator
// UpAndRunning says so (2; 0 once the provider is cleared).
//
// Script lines (blank lines and lines starting with # are skipped):
//   GetContact <address>                 look a contact up by its IM address
//   GetStatusDescription <status>        the text of a presence state (a MISTATUS name)
//   MakeCall <number> [<name>]           call a number
//   SendIM <address> [<address> ...]     start an IM with the addresses
// Files: OFFICE_PRESENCE_SCRIPT and OFFICE_PRESENCE_RECORD name them; by default they are
// office-presence-script.txt and office-presence-record.txt beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;

namespace OutlookPresenceProviderLib
{
    public class STCommunicatorAdapterClass : ISTCommunicatorAdapter, STCommunicatorAdapter
    {
        private static readonly object sm_oRecordLock = new object();

        private ISTCommunicator m_oCommunicator;
        private Thread m_oScriptThread;

        public void SetCommunicatorServiceProvider(ISTCommunicator pISTCommunicator)
        {
            Record("SetCommunicatorServiceProvider: " + (pISTCommunicator != null ? "set" : "cleared"));
            m_oCommunicator = pISTCommunicator;
            // Tells Office whether its IM provider is up and running (2) or not (0).
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\IM Providers\Communicator"))
            {
                key.SetValue("UpAndRunning", pISTCommunicator != null ? 2 : 0);
            }
            if (pISTCommunicator != null && m_oScriptThread == null)
            {
                m_oScriptThread = new Thread(FollowScript);
                m_oScriptThread.Name = "Office presence script";
                m_oScriptThread.IsBackground = true;
                m_oScriptThread.Start();
            }
        }

        public void AddContact(ref CONTACT pContact, bool fNewContact)
        {
            Record("AddContact: " + Format(pContact) + "; fNewContact=" + fNewContact);
        }

        public void UpdateContactStatus(string sExt, UPDATEFLAGS eUpdateFlags, MISTATUS eStatus, string sNote, bool fTagged)
        {
            Record("UpdateContactStatus: sExt=" + sExt + "; eUpdateFlags=" + (int)eUpdateFlags + "; eStatus=" + StatusName(eStatus)
                + "; sNote=" + sNote + "; fTagged=" + fTagged);
        }

        public void RemoveContact(string sAddress)
        {
            Record("RemoveContact: " + sAddress);
        }

        public void SetTraceFlag(bool fEnableTrace)
        {
            Record("SetTraceFlag: " + fEnableTrace);
        }

        public void UpdateContactEx(ref CONTACT pContact)
        {
            Record("UpdateContactEx: " + Format(pContact));
        }

        public void UpdateContactInfo(ref CONTACT pContact)
        {
            Record("UpdateContactInfo: " + Format(pContact));
        }

        public void SetSelfContactInfo(ref CONTACT pContact)
        {
            Record("SetSelfContactInfo: " + Format(pContact));
        }

        /// <summary>
        /// Runs the script's whole lines in order while the provider is set, waiting for more at its end.
        /// </summary>
        private void FollowScript()
        {
            string sScript = PathOf("OFFICE_PRESENCE_SCRIPT", "office-presence-script.txt");
            int nDone = 0;
            while (m_oCommunicator != null)
            {
                string sText = File.Exists(sScript) ? File.ReadAllText(sScript) : "";
                int nEnd = sText.LastIndexOf('\n') + 1;
                if (nEnd <= nDone)
                {
                    Thread.Sleep(200);
                    continue;
                }
                foreach (string sLine in sText.Substring(nDone, nEnd - nDone).Split('\n'))
                {
                    if (sLine.Trim().Length > 0 && !sLine.Trim().StartsWith("#"))
                    {
                        Run(sLine.Trim());
                    }
                }
                nDone = nEnd;
            }
        }

        private void Run(string sLine)
        {
            string[] cnrWords = sLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            ISTCommunicator oCommunicator = m_oCommunicator;
            try
            {
                switch (cnrWords[0])
                {
                    case "GetContact":
                        CONTACT oContact;
                        oCommunicator.GetContact(cnrWords[1], out oContact);
                        Record("GetContact " + cnrWords[1] + " returned: " + Format(oContact));
                        break;

                    case "GetStatusDescription":
                        string sDescription;
                        oCommunicator.GetStatusDescription((MISTATUS)Enum.Parse(typeof(MISTATUS), cnrWords[1]), out sDescription);
                        Record("GetStatusDescription " + cnrWords[1] + " returned: " + sDescription);
                        break;

                    case "MakeCall":
                        oCommunicator.MakeCall(cnrWords[1], string.Join(" ", cnrWords, 2, cnrWords.Length - 2));
                        Record("MakeCall " + cnrWords[1] + " returned");
                        break;

                    case "SendIM":
                        int hWndIM;
                        object[] cnrParticipants = new object[cnrWords.Length - 1];
                        Array.Copy(cnrWords, 1, cnrParticipants, 0, cnrParticipants.Length);
                        oCommunicator.SendIM(cnrParticipants, out hWndIM);
                        Record("SendIM " + string.Join(" ", cnrParticipants) + " returned: " + hWndIM);
                        break;

                    default:
                        Record("Unknown script line: " + sLine);
                        break;
                }
            }
            catch (Exception e)
            {
                Record(sLine + " failed: " + e.Message);
            }
        }

        /// <summary>
        /// A contact's fields as name=value, in their order; a state by its adapter name.
        /// </summary>
        private static string Format(CONTACT oContact)
        {
            List<string> cnrFields = new List<string>();
            foreach (FieldInfo field in typeof(CONTACT).GetFields())
            {
                object oValue = field.GetValue(oContact);
                cnrFields.Add(field.Name + "=" + (oValue is MISTATUS ? StatusName((MISTATUS)oValue) : oValue));
            }
            return string.Join("; ", cnrFields);
        }

        private static string StatusName(MISTATUS eStatus)
        {
            foreach (string sName in Enum.GetNames(typeof(MISTATUS)))
            {
                if (sName.StartsWith("DISPID_") && (MISTATUS)Enum.Parse(typeof(MISTATUS), sName) == eStatus)
                {
                    return sName;
                }
            }
            return eStatus.ToString();
        }

        private static void Record(string sLine)
        {
            lock (sm_oRecordLock)
            {
                File.AppendAllText(PathOf("OFFICE_PRESENCE_RECORD", "office-presence-record.txt"), sLine + Environment.NewLine);
            }
        }

        private static string PathOf(string sVariable, string sDefault)
        {
            return Environment.GetEnvironmentVariable(sVariable)
                ?? Path.Combine(Path.GetDirectoryName(typeof(STCommunicatorAdapterClass).Assembly.Location), sDefault);
        }
    }
}
