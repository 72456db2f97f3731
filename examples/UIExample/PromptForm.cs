// The prompt example: a text box that shows a grey prompt while it is empty.
using System.Drawing;
using System.Windows.Forms;
using EvroTro.UI;

namespace UIExample
{
    public class PromptForm : Form
    {
        public readonly TextBox Box = new TextBox();
        public readonly TextBoxPromptAdapter Adapter = new TextBoxPromptAdapter();

        public PromptForm(string prompt)
        {
            Text = "Prompt";
            ClientSize = new Size(260, 60);
            Box.Location = new Point(12, 18);
            Box.Width = 236;
            Box.HandleCreated += (sender, e) => Adapter.AssignHandle(Box.Handle);
            Box.HandleDestroyed += (sender, e) => Adapter.ReleaseHandle();
            Adapter.Prompt = prompt;
            Controls.Add(Box);
        }
    }
}
