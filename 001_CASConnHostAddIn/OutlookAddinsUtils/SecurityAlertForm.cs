/*
 * Tells the user what is wrong with the certificate a server presented (the name does not match the
 * server, the chain is not trusted, or there is none) and what the certificate says, and asks whether to
 * go on: Yes goes on, No (or closing) does not.
 */
using System;
using System.Drawing;
using System.Net.Security;
using System.Text;
using System.Windows.Forms;
using EvroTro.CAS.Connection;
using EvroTro.OutlookAddins.Utils.Properties;

namespace EvroTro.OutlookUIControls
{
    public class SecurityAlertForm : Form
    {
        public SecurityAlertForm(CertificateIssue issue)
        {
            Text = LocalizableStrings.SecurityAlertTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(440, 260);

            StringBuilder text = new StringBuilder();
            text.AppendLine(string.Format(LocalizableStrings.SecurityAlertText, issue.Host));
            text.AppendLine();
            if ((issue.SslPolicyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) != 0)
            {
                text.AppendLine(LocalizableStrings.SecurityAlertNotAvailable);
            }
            if ((issue.SslPolicyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0)
            {
                text.AppendLine(LocalizableStrings.SecurityAlertNameMismatch);
            }
            if ((issue.SslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            {
                text.AppendLine(LocalizableStrings.SecurityAlertChainErrors);
            }
            if (issue.Certificate != null)
            {
                text.AppendLine();
                text.AppendLine(string.Format(LocalizableStrings.SecurityAlertCertificate, issue.Certificate.Subject, issue.Certificate.Issuer,
                    issue.Certificate.GetEffectiveDateString(), issue.Certificate.GetExpirationDateString()));
            }
            text.AppendLine();
            text.Append(LocalizableStrings.SecurityAlertProceed);

            Label label = new Label();
            label.Name = "m_labelText";
            label.Text = text.ToString();
            label.SetBounds(12, 12, 416, 200);

            Button yes = new Button();
            yes.Name = "m_buttonYes";
            yes.Text = LocalizableStrings.ButtonYes;
            yes.DialogResult = DialogResult.Yes;
            yes.SetBounds(272, 224, 75, 24);

            Button no = new Button();
            no.Name = "m_buttonNo";
            no.Text = LocalizableStrings.ButtonNo;
            no.DialogResult = DialogResult.No;
            no.SetBounds(353, 224, 75, 24);

            Controls.AddRange(new Control[] { label, yes, no });
            AcceptButton = no;
            CancelButton = no;
        }
    }
}
