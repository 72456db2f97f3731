using System.Drawing;
using System.Windows.Forms;
using UCBAddIn.Properties;

namespace UCBAddIn
{
    /// <summary>
    /// Asks an attendee of another's meeting for the number the conference bridge calls them at.
    /// </summary>
    public class CallbackForm : Form
    {
        private readonly TextBox _textCallbackNumber = new TextBox();

        public CallbackForm()
        {
            Text = LocalizableStrings.CallbackNumberTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 90);

            Label label = new Label { Text = LocalizableStrings.CallbackNumber, Location = new Point(12, 15), AutoSize = true };
            _textCallbackNumber.Name = "_textCallbackNumber";
            _textCallbackNumber.Location = new Point(110, 12);
            _textCallbackNumber.Width = 198;

            Button ok = new Button { Name = "_buttonOK", Text = LocalizableStrings.ButtonOK, DialogResult = DialogResult.OK, Location = new Point(152, 52) };
            Button cancel = new Button { Name = "_buttonCancel", Text = LocalizableStrings.ButtonCancel, DialogResult = DialogResult.Cancel, Location = new Point(233, 52) };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { label, _textCallbackNumber, ok, cancel });
        }

        public string CallbackNumber
        {
            get { return _textCallbackNumber.Text.Trim(); }
            set { _textCallbackNumber.Text = value; }
        }
    }
}
