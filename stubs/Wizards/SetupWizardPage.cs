// Stand-in for the wizard library Microsoft.SystemCenter.Zeus.CustomUI.Wizards, which is not
// served: a wizard page with the members the pages call. The page shows its caption at its top
// and its prompt at its bottom; the wizard that holds it (SetupWizard) raises SetActive when it
// turns to the page and WizardNext when Next is pressed on it, and takes the buttons it asks for.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.SystemCenter.Zeus.CustomUI.Wizards
{
    /// <summary>
    /// The wizard's buttons that a page can offer.
    /// </summary>
    [Flags]
    public enum WizardButtons
    {
        None = 0,
        Back = 1,
        Next = 2,
        Finish = 4
    }

    public class WizardEventArgs : EventArgs
    {
    }

    public delegate void WizardEventHandler(object sender, WizardEventArgs e);

    public class SetupWizardPage : UserControl
    {
        private readonly TextBox m_txtCaption;
        private readonly Label m_lblPrompt;

        /// <summary>
        /// Raised when the wizard turns to this page; a cancelled page is passed over.
        /// </summary>
        public event CancelEventHandler SetActive;

        /// <summary>
        /// Raised when Next is pressed on this page, before the wizard turns to the next one.
        /// </summary>
        public event WizardEventHandler WizardNext;

        public SetupWizardPage()
        {
            // The caption is read-only text that a user can select and copy.
            m_txtCaption = new TextBox();
            m_txtCaption.Name = "m_txtCaption";
            m_txtCaption.ReadOnly = true;
            m_txtCaption.BorderStyle = BorderStyle.None;
            m_txtCaption.BackColor = SystemColors.Control;
            m_txtCaption.Font = new Font(Font, FontStyle.Bold);
            m_txtCaption.Location = new Point(170, 8);
            m_txtCaption.Size = new Size(290, 20);

            m_lblPrompt = new Label();
            m_lblPrompt.Name = "m_lblPrompt";
            m_lblPrompt.Location = new Point(170, 320);
            m_lblPrompt.Size = new Size(290, 20);

            Controls.Add(m_txtCaption);
            Controls.Add(m_lblPrompt);
        }

        /// <summary>
        /// The wizard that shows this page; set by the wizard.
        /// </summary>
        internal SetupWizard Wizard { get; set; }

        public string Caption
        {
            get { return m_txtCaption.Text; }
            set { m_txtCaption.Text = value; }
        }

        public void SetCustomPrompt(string prompt)
        {
            m_lblPrompt.Text = prompt;
        }

        public void SetWizardButtons(WizardButtons buttons)
        {
            Wizard.SetButtons(buttons);
        }

        public void EnableCancelButton(bool enable)
        {
            Wizard.EnableCancel(enable);
        }

        /// <summary>
        /// Keeps the caption out of the tab order, so that it takes no focus.
        /// </summary>
        public void PreventFocus()
        {
            m_txtCaption.TabStop = false;
        }

        internal bool RaiseSetActive()
        {
            CancelEventArgs e = new CancelEventArgs();
            SetActive?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void RaiseWizardNext()
        {
            WizardNext?.Invoke(this, new WizardEventArgs());
        }
    }
}
