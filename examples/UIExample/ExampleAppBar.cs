// The app bar example: a bar that floats, or docks to the edge whose button is pressed.
using System.Drawing;
using System.Windows.Forms;
using EvroTro.UI;

namespace UIExample
{
    public class ExampleAppBar : AppBarForm
    {
        public readonly FlowLayoutPanel Buttons = new FlowLayoutPanel();

        public ExampleAppBar()
        {
            Text = "App bar";
            Buttons.Dock = DockStyle.Fill;
            Buttons.BackColor = SystemColors.Control;
            AddButton("Float", AppBarManager.AppBarEdge.Float);
            AddButton("Top", AppBarManager.AppBarEdge.Top);
            AddButton("Bottom", AppBarManager.AppBarEdge.Bottom);
            AddButton("Left", AppBarManager.AppBarEdge.Left);
            AddButton("Right", AppBarManager.AppBarEdge.Right);
            Button close = new Button { Text = "Close" };
            close.Click += (sender, e) => Close();
            Buttons.Controls.Add(close);
            Controls.Add(Buttons);
        }

        private void AddButton(string text, AppBarManager.AppBarEdge eEdge)
        {
            Button button = new Button { Text = text, Name = text };
            button.Click += (sender, e) => Edge = eEdge;
            Buttons.Controls.Add(button);
        }
    }
}
