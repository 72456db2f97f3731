// The wizard example: two pages with the logo side bar, the first asking to click Next to
// begin, the last to click Finish.
using System.Drawing;
using System.Windows.Forms;
using EvroTro.UI;

namespace UIExample
{
    public class ExampleWizardPage : WizardPageEvroTroLogo
    {
        public ExampleWizardPage(string caption, bool bLast)
        {
            Caption = caption;
            if (bLast)
                SetFinishPrompt();
            else
                SetNextToBeginPrompt();
        }
    }

    public class WizardForm : Form
    {
        public readonly WizardPage[] Pages =
        {
            new ExampleWizardPage("Welcome to the example wizard", false),
            new ExampleWizardPage("Ready", true),
        };
        public readonly Button Next = new Button();
        private int m_nPage;

        public WizardForm()
        {
            Text = "Wizard";
            ClientSize = new Size(481, 390);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Next.Location = new Point(394, 358);
            Next.Click += (sender, e) =>
            {
                if (m_nPage + 1 < Pages.Length)
                    ShowPage(m_nPage + 1);
                else
                    Close();
            };
            Controls.Add(Next);
            ShowPage(0);
        }

        private void ShowPage(int nPage)
        {
            if (Controls.Contains(Pages[m_nPage]))
                Controls.Remove(Pages[m_nPage]);
            m_nPage = nPage;
            Pages[nPage].Location = Point.Empty;
            Controls.Add(Pages[nPage]);
            Next.Text = nPage + 1 < Pages.Length ? "Next" : "Finish";
        }
    }
}
