using System;
using System.Drawing;
using System.Windows.Forms;
using CalleLioPresenter.Snap;

namespace ScreenshotCaptureWithMouse.Forms
{
    /// <summary>
    /// Lists the windows open when it is made. Start Sharing closes it with OK once a window is
    /// chosen (SelectedApp), and otherwise asks for one; Cancel closes it.
    /// </summary>
    public class SelectApplication : Form
    {
        private Label startLabel;
        private ListBox appListBox;
        private Button startSharingButton;
        private Button cancelButton;

        public SelectApplication()
        {
            InitializeComponent();
            Text = Properties.LocalizableStrings.SelectApp;
            startLabel.Text = Properties.LocalizableStrings.StartLabel;
            startSharingButton.Text = Properties.LocalizableStrings.StartSharing;
            cancelButton.Text = Properties.LocalizableStrings.Cancel;
            foreach (WindowSnap window in EnumMainWindows.GetMainWindows())
            {
                appListBox.Items.Add(window);
            }
        }

        public WindowSnap SelectedApp
        {
            get { return (WindowSnap)appListBox.SelectedItem; }
        }

        private void startSharingButton_Click(object sender, EventArgs e)
        {
            if (SelectedApp == null)
            {
                MessageBox.Show(this, Properties.LocalizableStrings.CloseMessage);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            startLabel = new Label();
            appListBox = new ListBox();
            startSharingButton = new Button();
            cancelButton = new Button();
            SuspendLayout();
            // 
            // startLabel
            // 
            startLabel.Location = new Point(12, 9);
            startLabel.Name = "startLabel";
            startLabel.Size = new Size(360, 32);
            startLabel.TabIndex = 0;
            // 
            // appListBox
            // 
            appListBox.Location = new Point(12, 44);
            appListBox.Name = "appListBox";
            appListBox.Size = new Size(360, 160);
            appListBox.TabIndex = 1;
            // 
            // startSharingButton
            // 
            startSharingButton.Location = new Point(186, 214);
            startSharingButton.Name = "startSharingButton";
            startSharingButton.Size = new Size(100, 23);
            startSharingButton.TabIndex = 2;
            startSharingButton.Click += new EventHandler(startSharingButton_Click);
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(292, 214);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(80, 23);
            cancelButton.TabIndex = 3;
            // 
            // SelectApplication
            // 
            AcceptButton = startSharingButton;
            CancelButton = cancelButton;
            ClientSize = new Size(384, 249);
            Controls.Add(startLabel);
            Controls.Add(appListBox);
            Controls.Add(startSharingButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SelectApplication";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
