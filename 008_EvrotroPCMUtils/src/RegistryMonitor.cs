using System;
using System.Collections;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Watches one registry key, named with its hive (e.g. "HKEY_CURRENT_USER\Software\EvroTro\Client"),
    /// and raises RegChanged, on its own thread, when what RegChangeNotifyFilter asks for changes: the
    /// key's values (Value) or its subkeys (Key). The key is read again every half second and compared
    /// with what was read before, which works wherever the registry is kept (Mono keeps it in files).
    /// </summary>
    public class RegistryMonitor
    {
        private const int msc_nPollMS = 500;

        private readonly RegistryKey m_hive;
        private readonly string m_sSubKey;
        private CancellationTokenSource m_stop;

        public event EventHandler RegChanged;

        public RegistryMonitor(string sName)
        {
            foreach (RegistryKey hive in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine, Registry.ClassesRoot, Registry.Users, Registry.CurrentConfig })
            {
                if (sName.StartsWith(hive.Name + "\\", StringComparison.OrdinalIgnoreCase))
                {
                    m_hive = hive;
                    m_sSubKey = sName.Substring(hive.Name.Length + 1);
                }
            }
            if (m_hive == null)
            {
                throw new ArgumentException("Not a registry key name: " + sName, nameof(sName));
            }
        }

        public RegChangeNotifyFilter RegChangeNotifyFilter { get; set; } =
            RegChangeNotifyFilter.Key | RegChangeNotifyFilter.Attribute | RegChangeNotifyFilter.Value | RegChangeNotifyFilter.Security;

        public void Start()
        {
            if (m_stop != null)
            {
                return;
            }
            m_stop = new CancellationTokenSource();
            Thread thread = new Thread(Watch);
            thread.IsBackground = true;
            thread.Name = "RegistryMonitor " + m_sSubKey;
            thread.Start(m_stop.Token);
        }

        /// <summary>
        /// Returns at once; the watching thread ends within a look, raising nothing more.
        /// </summary>
        public void Stop()
        {
            if (m_stop != null)
            {
                m_stop.Cancel();
                m_stop = null;
            }
        }

        private void Watch(object oStop)
        {
            CancellationToken stop = (CancellationToken)oStop;
            string sSeen = Read();
            while (!stop.WaitHandle.WaitOne(msc_nPollMS))
            {
                string sNow = Read();
                if (sNow != sSeen && !stop.IsCancellationRequested)
                {
                    sSeen = sNow;
                    RegChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// What the filter asks to watch, as text: each value's name, kind and data, and the subkeys' names.
        /// </summary>
        private string Read()
        {
            using (RegistryKey key = m_hive.OpenSubKey(m_sSubKey))
            {
                if (key == null)
                {
                    return null;
                }
                StringBuilder sb = new StringBuilder();
                if ((RegChangeNotifyFilter & RegChangeNotifyFilter.Value) != 0)
                {
                    foreach (string sValue in key.GetValueNames())
                    {
                        object oData = key.GetValue(sValue, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                        IEnumerable list = oData as IEnumerable;
                        sb.Append(sValue).Append('=').Append(key.GetValueKind(sValue)).Append(':');
                        if (list != null && !(oData is string))
                        {
                            foreach (object o in list)
                            {
                                sb.Append(o).Append(',');
                            }
                        }
                        else
                        {
                            sb.Append(oData);
                        }
                        sb.Append('\n');
                    }
                }
                if ((RegChangeNotifyFilter & RegChangeNotifyFilter.Key) != 0)
                {
                    foreach (string sSubKey in key.GetSubKeyNames())
                    {
                        sb.Append('\\').Append(sSubKey).Append('\n');
                    }
                }
                return sb.ToString();
            }
        }
    }
}
