/*
 * Shows the closing page of the wizard, with a thank-you message and the path of the zipped log
 * archive read from SendClientLogsMailPage.ZipPath. When the page becomes active, only Back and
 * Finish are offered and Cancel is turned off.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SystemCenter.Zeus.CustomUI.Wizards;
using SendClientLogs.Properties;

namespace SendClientLogs
{
    /// <summary>
    /// The final page in the wizard.
    /// </summary>
    public class SendClientLogsFinishPage : SetupWizardPage
    {
        #region Class variables

        Label m_lblIntroMsg;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Finish page constructor.
        /// </summary>
        public SendClientLogsFinishPage()
        {
            InitializeComponent();

            // Do not allow wizard page caption label to accept focus.
            PreventFocus();
        }
        #endregion
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Caption = LocalizableStrings.CaptionThankYou;
            this.SetCustomPrompt(LocalizableStrings.CaptionClickFinish);
            // ZipPath is read once here when the page loads, so it must already hold the archive
            // path by then, and the three line breaks set the path apart from the message above
            // it.
            m_lblIntroMsg.Text = LocalizableStrings.FinishText + "\n\n\n" + LocalizableStrings.FilePath + " : " +  SendClientLogsMailPage.ZipPath;
        }

        private void SendClientLogsFinishPage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The setActive event occurs when the wizard attempts to make this
            // wizard page the active (visible) wizard page. Here we set the
            // wizard buttons to those that are pertinent to this page.
            this.SetWizardButtons(WizardButtons.Back | WizardButtons.Finish);
            // With Cancel disabled, Back and Finish are the only ways to leave this page.
            this.EnableCancelButton(false);
        }

        #region Implimentation

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_lblIntroMsg = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_lblIntroMsg
            // 
            this.m_lblIntroMsg.Location = new System.Drawing.Point(202, 31);
            this.m_lblIntroMsg.Name = "m_lblIntroMsg";
            this.m_lblIntroMsg.Size = new System.Drawing.Size(257, 218);
            this.m_lblIntroMsg.TabIndex = 2;
            this.m_lblIntroMsg.Text = "introduction message";
            // 
            // SetupWizardFinishPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.m_lblIntroMsg);
            this.Name = "SetupWizardFinishPage";
            this.Size = new System.Drawing.Size(475, 350);
            this.SetActive += new CancelEventHandler(SendClientLogsFinishPage_SetActive);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
