/*
 * Watches application-wide mouse-button-down messages while a drop-down popup is shown, and raises
 * PopupCancel when a click lands outside both the popup and the owning control. Enable registers
 * the filter with Application and remembers the popup. Disable unregisters it and forgets the
 * popup, and Dispose also drops the control. Messages are never consumed, so clicks still reach
 * their targets.
 */
using System;
using System.Windows.Forms;
using static EvroTro.UI.Win32;

namespace EvroTro.PCM.Controls {
	internal class QuickDialerMatchMessageFilter : IMessageFilter, IDisposable {
		private bool m_bEnabled;
		private Control m_ctrl;
		private ToolStripDropDown m_popup;

		internal QuickDialerMatchMessageFilter(Control c)
		{
			m_ctrl = c;
		}

		internal void Enable(ToolStripDropDown f)
		{
			// Clears any earlier registration before adding the filter again, so a repeated Enable
			// does not register it twice.
			Disable();
			m_popup = f;
			m_bEnabled = true;
			Application.AddMessageFilter(this);
		}

		internal void Disable()
		{
			if (m_bEnabled == false)
				return;

			Application.RemoveMessageFilter(this);
			m_popup = null;
		}

		public bool PreFilterMessage(ref Message m) {
			if (m_popup != null && !m_popup.IsDisposed) {
				switch((WindowsMessages)m.Msg) {
					case WindowsMessages.WM_LBUTTONDOWN:
					case WindowsMessages.WM_RBUTTONDOWN:
					case WindowsMessages.WM_MBUTTONDOWN:
					case WindowsMessages.WM_NCLBUTTONDOWN:
					case WindowsMessages.WM_NCRBUTTONDOWN:
					case WindowsMessages.WM_NCMBUTTONDOWN:
						// Both rectangles are in screen coordinates: the popup as a top-level
						// window, and the control's client area converted by RectangleToScreen. A
						// missing or disposed control counts as outside.
						if (!m_popup.Bounds.Contains(Cursor.Position) && (m_ctrl == null || m_ctrl.IsDisposed || !m_ctrl.RectangleToScreen(m_ctrl.ClientRectangle).Contains(Cursor.Position)))
							OnCancelPopup(new PopupCancelEventArgs(m_popup, Cursor.Position));
						break;
				}
			}
			// False lets every message continue to its window.
			return false;
		}

		public event PopupCancelEventHandler PopupCancel;
		protected virtual void OnCancelPopup(PopupCancelEventArgs e) {
			if (PopupCancel != null)
				PopupCancel(this, e);
		}

		#region IDisposable Members
		public void Dispose()
		{
			Disable();
			m_popup = null;
			m_ctrl = null;
		}
		#endregion
	}

} //namespace EvroTro.PCM.Controls
