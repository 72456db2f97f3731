/*
 * Listens to an existing text box window's messages. It raises Paste before the box handles
 * WM_PASTE, and after the box paints itself it draws the Prompt in grey while the box is empty. A
 * WinForms control is found through Control.FromHandle and gets a vertically centred prompt in its
 * own font. Any other window is checked with native text-length and focus calls and gets the
 * prompt at its top-left corner. Nothing happens until a window handle is attached, because every
 * path reads Handle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvroTro.UI
{
    /// <summary>
    /// Adapts either a native text box or a winforms textbox to
    /// provide prompt support as well as paste notifcations
    /// </summary>
    public class TextBoxPromptAdapter : NativeWindow
    {
        #region events

        /// <summary>
        /// Raised before the default paste handling, so subscribers see the box's text as it was
        /// before the paste.
        /// </summary>
        public event EventHandler Paste;

        #endregion

        #region members

        /// <summary>
        /// An empty prompt turns drawing off entirely, because PostWmPaint checks its length first.
        /// </summary>
        private string m_strPrompt = "";
        private bool m_bShowPromptwhenFocused = true;

        #endregion

        #region properties

        public string Prompt
        {
            get { return m_strPrompt; }
            set
            {
                // Only a real change triggers a repaint, and only when a window is attached, since
                // with no handle there is nothing to paint.
                if (m_strPrompt != value)
                {
                    m_strPrompt = value;
                    if (Handle != IntPtr.Zero)
                    {
                        Win32.Invalidate(Handle);
                    }
                }
            }
        }

        public bool ShowPromptWhenFocused
        {
            get { return m_bShowPromptwhenFocused; }
            set { m_bShowPromptwhenFocused = value; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Example: with ShowPromptWhenFocused false, an empty box that has focus returns false,
        /// while the same box without focus returns true. Any text at all hides the prompt.
        /// </summary>
        private bool ShouldShowPrompt(Control c)
        {
            return c.Text.Length == 0 &&
                (m_bShowPromptwhenFocused || !c.Focused);
        }

        private bool ShouldShowPromptNative()
        {
            return Win32.GetWindowTextLength(Handle) == 0 &&
                (m_bShowPromptwhenFocused || Win32.GetFocus() != Handle);
        }

        private void DrawPrompt(Control c, Graphics g)
        {
            Size s = TextRenderer.MeasureText(g, m_strPrompt, c.Font);
            // Centres the text vertically. For a client height of 20 and a measured text height of
            // 13, yOffset = (20 - 13 - 0.1) / 2 = 3.45.
            float yOffset = ((float) c.ClientSize.Height - (float) s.Height - 0.1f) / 2;
            DrawPrompt(g, c.Font, new PointF(0, yOffset));
        }

        private void DrawPrompt(Graphics g, Font f, PointF location)
        {
            g.DrawString(m_strPrompt, f, SystemBrushes.ControlDark, location);
        }

        #endregion

        #region overrides

        /// <summary>
        /// Called whne the Win Paste message is sent to the window
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>
        /// This gives us a chance to manage the original paste event
        /// since it is redirected through the base WndProc
        /// </remarks>
        protected virtual void PreWmPaste(EventArgs e)
        {
            if (Paste != null)
            {
                Paste(this, e);
            }
        }

        /// <summary>
        /// Called when the control repaints itself
        /// </summary>
        private void PostWmPaint()
        {
            if (m_strPrompt.Length > 0)
            {
                // Control.FromHandle returns null for a window that no WinForms control owns,
                // which selects the native branch below.
                Control c = Control.FromHandle(Handle);
                if (c != null)
                {
                    // winforms textbox
                    if (ShouldShowPrompt(c))
                    {
                        // Draws straight onto the window after its own painting has finished, so
                        // the grey text sits on top of the empty box.
                        using (Graphics g = Graphics.FromHwnd(Handle))
                        {
                            DrawPrompt(c, g);
                        }
                    }
                }
                else
                {
                    // native textbox
                    if (ShouldShowPromptNative())
                    {
                        using (Graphics g = Graphics.FromHwnd(Handle))
                        {
                            // use the first form's font (shouldn't be too far off)
                            DrawPrompt(g, Application.OpenForms.Count > 0 ? Application.OpenForms[0].Font : Control.DefaultFont, new PointF(0, 0));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Override of WndProc used to adapt to windows messages
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            Win32.WindowsMessages msg = (Win32.WindowsMessages) m.Msg;

            switch (msg)
            {
                case Win32.WindowsMessages.WM_PASTE:
                    // Runs before base.WndProc, so Paste handlers fire before the control inserts
                    // the clipboard text.
                    PreWmPaste(new EventArgs());
                    break;
            }

            base.WndProc(ref m);

            switch (msg)
            {
                case Win32.WindowsMessages.WM_PAINT:
                    // Runs only after base.WndProc has painted, because drawing earlier would be
                    // covered by the control's own paint.
                    PostWmPaint();
                    break;
            }
        }

        #endregion
    }
}
