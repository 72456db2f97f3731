// Stand-in for the wizard library Microsoft.SystemCenter.Zeus.CustomUI.Wizards, which is not
// served: the wizard form. It shows its pages one at a time in their order, with Back, Next
// (Finish where the page asks for it) and Cancel. Finish closes it with OK, Cancel with Cancel.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.SystemCenter.Zeus.CustomUI.Wizards
{
    public class SetupWizard : Form
    {
        private readonly SetupWizardPage[] m_pages;
        private readonly Panel m_pnlPage;
        private readonly Button m_btnBack;
        private readonly Button m_btnNext;
        private readonly Button m_btnCancel;
        private int m_nCurrent = -1;
        private bool m_bFinish;

        public SetupWizard(params SetupWizardPage[] pages)
        {
            m_pages = pages;

            m_pnlPage = new Panel();
            m_pnlPage.Location = new Point(0, 0);
            m_pnlPage.Size = new Size(475, 350);

            m_btnBack = new Button();
            m_btnBack.Name = "m_btnBack";
            m_btnBack.Text = "< Back";
            m_btnBack.Location = new Point(220, 362);
            m_btnBack.Click += (sender, e) => Turn(m_nCurrent - 1, -1);

            m_btnNext = new Button();
            m_btnNext.Name = "m_btnNext";
            m_btnNext.Location = new Point(300, 362);
            m_btnNext.Click += (sender, e) => NextOrFinish();

            m_btnCancel = new Button();
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Text = "Cancel";
            m_btnCancel.Location = new Point(390, 362);
            m_btnCancel.Click += (sender, e) =>
            {
                DialogResult = DialogResult.Cancel;
                Close();
            };

            ClientSize = new Size(475, 395);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(m_pnlPage);
            Controls.Add(m_btnBack);
            Controls.Add(m_btnNext);
            Controls.Add(m_btnCancel);
            AcceptButton = m_btnNext;

            foreach (SetupWizardPage page in m_pages)
            {
                page.Wizard = this;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            Turn(0, 1);
        }

        /// <summary>
        /// Turns to the page at index, or past it in the given direction while pages refuse to be
        /// turned to. Only the page shown is in the form, so a page loads when first shown.
        /// </summary>
        private void Turn(int index, int direction)
        {
            int previous = m_nCurrent;
            for (; index >= 0 && index < m_pages.Length; index += direction)
            {
                m_nCurrent = index;
                SetButtons(WizardButtons.Back | WizardButtons.Next);
                EnableCancel(true);
                if (m_pages[index].RaiseSetActive())
                {
                    m_pnlPage.Controls.Clear();
                    m_pnlPage.Controls.Add(m_pages[index]);
                    return;
                }
            }
            m_nCurrent = previous;
        }

        private void NextOrFinish()
        {
            if (m_bFinish)
            {
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            m_pages[m_nCurrent].RaiseWizardNext();
            Turn(m_nCurrent + 1, 1);
        }

        internal void SetButtons(WizardButtons buttons)
        {
            m_bFinish = (buttons & WizardButtons.Finish) != 0;
            m_btnBack.Enabled = (buttons & WizardButtons.Back) != 0 && m_nCurrent > 0;
            m_btnNext.Enabled = m_bFinish || (buttons & WizardButtons.Next) != 0;
            m_btnNext.Text = m_bFinish ? "Finish" : "Next >";
        }

        internal void EnableCancel(bool enable)
        {
            m_btnCancel.Enabled = enable;
        }
    }
}
