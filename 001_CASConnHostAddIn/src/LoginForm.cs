/*
 * Asks for the user name and password to log in to the CAS server with, and the server, showing the
 * reason it asks. OK gives the credentials as connection parameters (with the headquarters servers and
 * the port of the client's settings); Cancel gives none.
 */
using System.Drawing;
using System.Windows.Forms;
using CASConnHostAddIn.Properties;
using EvroTro.CAS.Connection;
using EvroTro.PCM.Utils;

namespace CASConnHostAddIn
{
    public class LoginForm : Form
    {
        private readonly Label m_labelMessage = new Label();
        private readonly TextBox m_textUserName = new TextBox();
        private readonly TextBox m_textPassword = new TextBox();
        private readonly TextBox m_textServer = new TextBox();
        private readonly Button m_buttonOK = new Button();
        private readonly Button m_buttonCancel = new Button();

        public LoginForm(string sUserName, string sServer, string sMessage)
        {
            Text = LocalizableStrings.LoginTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 180);

            m_labelMessage.Name = "m_labelMessage";
            m_labelMessage.Text = sMessage;
            m_labelMessage.SetBounds(12, 12, 336, 36);

            m_textUserName.Name = "m_textUserName";
            m_textUserName.Text = sUserName;
            m_textPassword.Name = "m_textPassword";
            m_textPassword.UseSystemPasswordChar = true;
            m_textServer.Name = "m_textServer";
            m_textServer.Text = sServer;

            AddField(LocalizableStrings.LoginUserName, m_textUserName, 56);
            AddField(LocalizableStrings.LoginPassword, m_textPassword, 84);
            AddField(LocalizableStrings.LoginServer, m_textServer, 112);

            m_buttonOK.Name = "m_buttonOK";
            m_buttonOK.Text = LocalizableStrings.ButtonOK;
            m_buttonOK.DialogResult = DialogResult.OK;
            m_buttonOK.SetBounds(192, 146, 75, 24);
            m_buttonOK.Click += (sender, e) =>
                CASUserConnectionParams = new CASUserConnectionParams(m_textServer.Text.Trim(), RegistryData.PrimaryHQServer, RegistryData.BackupHQServer,
                    RegistryData.ServerPort, m_textUserName.Text.Trim(), m_textPassword.Text, null, false);

            m_buttonCancel.Name = "m_buttonCancel";
            m_buttonCancel.Text = LocalizableStrings.ButtonCancel;
            m_buttonCancel.DialogResult = DialogResult.Cancel;
            m_buttonCancel.SetBounds(273, 146, 75, 24);

            Controls.AddRange(new Control[] { m_labelMessage, m_buttonOK, m_buttonCancel });
            AcceptButton = m_buttonOK;
            CancelButton = m_buttonCancel;
            ActiveControl = string.IsNullOrEmpty(sUserName) ? m_textUserName : m_textPassword;
        }

        private void AddField(string sLabel, TextBox box, int nTop)
        {
            Label label = new Label();
            label.Text = sLabel;
            label.SetBounds(12, nTop + 3, 100, 20);
            box.SetBounds(116, nTop, 232, 20);
            Controls.Add(label);
            Controls.Add(box);
        }

        /// <summary>
        /// The credentials entered; null until OK.
        /// </summary>
        public CASUserConnectionParams CASUserConnectionParams { get; private set; }
    }
}
