using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace EvroTro.Tests
{
    /// <summary>
    /// Forms that another thread shows, as a test waits for them under Mono.
    /// </summary>
    internal static class Forms
    {
        /// <summary>
        /// Whether the form is shown whole: its window is made (while Mono makes it, IsHandleCreated is already true
        /// but Invoke runs a call on the caller's thread, beside the form's own), visible, and its thread is no longer
        /// showing it (Mono dispatches messages while it maps a window, so a call could come before the form's Load).
        /// </summary>
        internal static bool Shown(Form form)
        {
            return form != null && form.IsHandleCreated && form.InvokeRequired
                && (bool)form.Invoke(new Func<bool>(() => form.Visible && !new StackTrace().GetFrames().Any(frame => frame.GetMethod().Name == "SetVisibleCore")));
        }
    }
}
