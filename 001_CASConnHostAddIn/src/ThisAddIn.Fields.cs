using System;
using System.Reflection;
using System.Windows.Forms;
using EvroTro.CAS.Connection;

namespace CASConnHostAddIn
{
    public partial class ThisAddIn
    {
        // The prefix of the add-in's log files.
        private readonly string m_sLoggerName = "CASConnHostAddIn";

        // The window that UI work coming from other threads is sent to.
        private Form _hiddenWindow;

        // The credentials of the latest login, saved or entered.
        private CASUserConnectionParams _credentials;

        // The add-in's name, as the title of its notifiers.
        private string AssemblyTitle
        {
            get
            {
                return ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(typeof(ThisAddIn).Assembly, typeof(AssemblyTitleAttribute))).Title;
            }
        }
    }
}
