// The pages of the property form example: settings kept for the run of the example.
using System;
using System.Drawing;
using System.Windows.Forms;
using EvroTro.UI;

namespace UIExample
{
    public static class ExampleSettings
    {
        public static bool StartAtLogon;
        public static string ServerName = "localhost";
    }

    /// <summary>General: whether to start at logon; takes effect at once.</summary>
    public class GeneralPage : PropertyFormPage
    {
        public readonly CheckBox StartAtLogon = new CheckBox();
        private bool m_bInitialized;

        public GeneralPage()
        {
            Title = "General";
            Text = "General settings";
            StartAtLogon.Text = "Start when I log on";
            StartAtLogon.Location = new Point(8, 24);
            StartAtLogon.AutoSize = true;
            StartAtLogon.CheckedChanged += (sender, e) => OnPageDirtied(EventArgs.Empty);
            Controls.Add(StartAtLogon);
        }

        public override void InitializeValues()
        {
            StartAtLogon.Checked = ExampleSettings.StartAtLogon;
            m_bInitialized = true;
        }

        public override RequiredActions SaveChanges()
        {
            if (m_bInitialized)
                ExampleSettings.StartAtLogon = StartAtLogon.Checked;
            return RequiredActions.None;
        }
    }

    /// <summary>Server: the server's name, which must not be empty; a new one needs a restart.</summary>
    public class ServerPage : PropertyFormPage
    {
        public readonly TextBox ServerName = new TextBox();
        public readonly Label Error = new Label();
        private bool m_bInitialized;

        public ServerPage()
        {
            Title = "Server";
            Text = "Server connection";
            Controls.Add(new Label { Text = "Server name:", Location = new Point(8, 26), AutoSize = true });
            ServerName.Location = new Point(96, 24);
            ServerName.Width = 180;
            ServerName.TextChanged += (sender, e) => OnPageDirtied(EventArgs.Empty);
            Error.Location = new Point(8, 56);
            Error.AutoSize = true;
            Error.ForeColor = Color.Red;
            Controls.Add(ServerName);
            Controls.Add(Error);
        }

        public override void InitializeValues()
        {
            ServerName.Text = ExampleSettings.ServerName;
            m_bInitialized = true;
        }

        /// <summary>A page never shown has nothing to check or save.</summary>
        public override bool ValidateChanges()
        {
            if (!m_bInitialized)
                return true;
            Error.Text = ServerName.Text.Trim().Length == 0 ? "A server name is needed." : "";
            return Error.Text.Length == 0;
        }

        public override RequiredActions SaveChanges()
        {
            if (!m_bInitialized || ServerName.Text == ExampleSettings.ServerName)
                return RequiredActions.None;
            ExampleSettings.ServerName = ServerName.Text;
            return RequiredActions.RestartApp;
        }
    }
}
