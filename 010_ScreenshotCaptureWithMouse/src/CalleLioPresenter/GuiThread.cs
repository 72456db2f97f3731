using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalleLioPresenter
{
    /// <summary>
    /// The sharing form as the frame thread reaches it: FormClose closes it with a message and
    /// FrameSendStatusChange tells it that sending failed or works again, both run on the form's
    /// own thread.
    /// </summary>
    public class GuiThread
    {
        public delegate void DelagateFormClose(string message);
        public delegate void DelegateFrameSendStatusChange(bool fail);

        public DelagateFormClose FormClose;
        public DelegateFrameSendStatusChange FrameSendStatusChange;

        private readonly Form form;

        public GuiThread(Form form)
        {
            this.form = form;
        }

        public bool IsClosed
        {
            get { return form.IsDisposed; }
        }

        public void CloseForm(string message)
        {
            form.BeginInvoke(FormClose, message);
        }

        public void SendStatusChanged(bool fail)
        {
            form.BeginInvoke(FrameSendStatusChange, fail);
        }

        /// <summary>
        /// The screen rectangle inside the form's frame: the region shared.
        /// </summary>
        public Rectangle GetClientScreenRectangle()
        {
            return (Rectangle)form.Invoke(new Func<Rectangle>(() => form.RectangleToScreen(form.ClientRectangle)));
        }
    }
}
