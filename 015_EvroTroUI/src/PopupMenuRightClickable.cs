/*
 * Makes a right click on a DevExpress popup menu act like a left click. Each time the menu opens,
 * mouse-down and mouse-up handlers are attached to its link control. For the right button, they
 * call that control's non-public OnMouseDown or OnMouseUp through reflection, with matching event
 * data that reports the left button.
 */
using System;

using DevExpress.XtraBars;

namespace EvroTro.UI
{
	public class PopupMenuRightClickable : PopupMenu
	{
		public PopupMenuRightClickable() : base() { }
		public PopupMenuRightClickable(DevExpress.XtraBars.BarManager manager) : base(manager) { }
		public PopupMenuRightClickable(System.ComponentModel.IContainer container) : base(container) { }

		protected override void OnPopup()
		{
			if (this.SubControl != null)
			{
				this.SubControl.MouseDown += new System.Windows.Forms.MouseEventHandler(PopupControl_MouseDown);
				this.SubControl.MouseUp += new System.Windows.Forms.MouseEventHandler(PopupControl_MouseUp);
			}

			base.OnPopup();
		}

		private static void PopupControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// if sender = right mouse button, invoke the left mouse button functionality
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				try
				{
					// If the method lookup fails or the sender is not a CustomLinksControl, the
					// exception is swallowed and the right press is simply ignored.
					System.Reflection.MethodInfo mouseDown = typeof(DevExpress.XtraBars.Controls.CustomLinksControl)
						.GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
					// Clicks, position and wheel delta are copied unchanged; only the button is
					// swapped.
					mouseDown.Invoke(sender, new object[] { new DevExpress.Utils.DXMouseEventArgs(System.Windows.Forms.MouseButtons.Left,
						e.Clicks, e.X, e.Y, e.Delta) });
				}
				catch (Exception)
				{
				}
			}
		}

		private static void PopupControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// if sender = right mouse button, invoke the left mouse button functionality
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				try
				{
					System.Reflection.MethodInfo mouseUp = typeof(DevExpress.XtraBars.Controls.CustomLinksControl)
						.GetMethod("OnMouseUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
					mouseUp.Invoke(sender, new object[] { new DevExpress.Utils.DXMouseEventArgs(System.Windows.Forms.MouseButtons.Left,
						e.Clicks, e.X, e.Y, e.Delta) });
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
