/*
 * Listens to the window of a toolbar drop-down or menu and, while the owning app bar is docked,
 * rewrites the position the window is about to move to. The position depends on the menu's source.
 * A submenu goes beside its parent menu and a toolbar drop-down goes under its button. A menu with
 * no item goes to a saved point, or to the mouse cursor when no point is saved. The result is then
 * fitted through the UIUtilities placement helpers together with the app bar. When the app bar
 * floats, messages pass through unchanged.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvroTro.UI
{
    public class ToolStripDropDownHook : NativeWindow
    {
        /// <summary>The form that contains the toolStrip that will ... own the drop down</summary>
        private IAppBar m_form;
        /// <summary>The toolstrip item for which we are Hooking this ToolStripDropDown</summary>
        private ToolStripDropDownItem m_item;
        /// <summary>If the last ContextMenuStrip was shown with a Client Point, save it here</summary>
        private Point m_ptLastContextMenu;

        #region Constructor

        /// <summary>ToolStripDropDownHook Constructor</summary>
        /// <param name="tb">The IAppBar form that contains the toolStrip that will ... own the drop down</param>
        /// <param name="item">The toolstrip item for which we are Hooking this ToolStripDropDown</param>
        public ToolStripDropDownHook(IAppBar tb, ToolStripDropDownItem item)
        {
            m_form = tb;
            m_item = item;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Point.Empty (0,0) counts as unset, so a point saved at the screen origin is treated like
        /// no point, and the mouse position is used instead.
        /// </summary>
        public Point LastContextMenuPoint { 
            get {return m_ptLastContextMenu;} 
            set {m_ptLastContextMenu = value;}
        }
        
        /// <summary>Returns true if the appBar is Docked to the desktop</summary>
        private bool IsDocked
        {
            // Any edge other than Float counts as docked.
            get { return (m_form.Edge != AppBarManager.AppBarEdge.Float); }
        }

        #endregion

        #region Overrides and Events

        // This window procedure will only be called when the drop down is a toplevel window.
        // If the drop down belongs to a owning window, OnDropDownOwnerDraw will be
        // called instead.  See OnDropDownOwnerDraw for more info.
        /// <summary>
        /// Override of WndProc used to process the Window messages that the ToolStripDropDown has sent to us
        /// Set the parameters of the ToolStripDropDown based on the user's preferences
        /// </summary>
        /// <param name="m">The Windows Message we intercepted</param>
        protected override void WndProc(ref Message m)
        {
            bool bDefWndProc = true; // always call base wnd proc

            Win32.WindowsMessages msg = (Win32.WindowsMessages)m.Msg;
            switch (msg)
            {
                case Win32.WindowsMessages.WM_WINDOWPOSCHANGING: // drop down is about to be shown
                    {
                        if (IsDocked == true)    // only adjust if appBar is docked
                        {
                            // Clearing the flag stops base.WndProc from running a second time at
                            // the end. In the docked case base handles the message first, and then
                            // the handler rewrites the WINDOWPOS held in LParam.
                            bDefWndProc = false;            // sort it out first and then call base wndProc
                            base.WndProc(ref m);
                            OnWmWindowPosChanging(ref m);   // place ToolStrip in the desired location
                        }
                    }
                    break;
            }

            if (bDefWndProc == true)
                base.WndProc(ref m);
        }

        /// <summary>
        /// InLine ToolStrips, or drop downs that are located on top of a main form with other items
        /// Can not have drop shadows.  We'll need to hook the WindowPosChanging and
        /// adjust it.  This event handler is only called for those sorts of dropdowns.
        /// </summary>
        /// <param name="m">The Windows message we intercepted</param>
        private void OnWmWindowPosChanging(ref Message m)
        {
            // Works on a managed copy of the WINDOWPOS. Changes reach the message only through the
            // StructureToPtr call at the end.
            Win32.WINDOWPOS pos = (Win32.WINDOWPOS)Marshal.PtrToStructure(m.LParam, typeof(Win32.WINDOWPOS));
            Win32.SWP flags = (Win32.SWP)pos.flags;
            // When SWP_NOMOVE is set no move is requested, so the position is left alone, but the
            // struct is still written back.
            if ((flags & Win32.SWP.SWP_NOMOVE) == 0)
            {
                Rectangle rcBounds;
                bool bOwnedByContextMenu = false;
                if (m_item != null)
                {
                    if ((m_item.Owner is ContextMenuStrip) ||
                        (m_item.Owner is ToolStripDropDownMenu))
				    {
					    // Place the item directly after the context menu that owns it and
					    // adjust aligment so item stays in the work area
                        pos.x = m_item.Owner.Left + m_item.Bounds.Width;
                        // Example: owner Left 100 and item width 150 give x = 250, and y is the
                        // owner's Top plus the item's Top inside the owner.
                        pos.y = m_item.Owner.Top + m_item.Bounds.Top;
                        rcBounds = m_item.Owner.Bounds;
                        // Narrowing the parent's rectangle by one pixel lets the submenu touch the
                        // parent's right border without counting as an overlap.
                        rcBounds.Width = rcBounds.Width-1;  // don't overlap with parent menu border
                        pos.Rectangle = UIUtilities.PlaceInWorkspaceUnionAppBarMinusRect(pos.Rectangle, m_form, rcBounds);
                        // Marks that placement is already done with the parent menu excluded, so
                        // the general placement below is skipped.
                        bOwnedByContextMenu = true;
				    }
				    else
				    {
                        // Place the drop down beneath the Toolbar item and
					    // adjust alignment so drop down stays in the work area
                        Point ptScreen = m_item.Owner.PointToScreen(Point.Empty);
                        // Item bounds are relative to the owner toolbar, so the screen offset is
                        // added. Example: item Left 40 and Bottom 24 with an offset of (300, 10)
                        // give x = 340 and y = 33. The -1 makes the drop-down overlap the
                        // toolbar's bottom edge by one pixel.
                        Rectangle rcItem = m_item.Bounds;
                        pos.x = rcItem.Left + ptScreen.X;
                        pos.y = m_item.Bounds.Bottom + ptScreen.Y - 1;
				    }
                }
                else if (m_ptLastContextMenu.IsEmpty == false)
                {
                    // This is a right hand side context menu, place it under the mouse point
                    pos.x = m_ptLastContextMenu.X;
                    // Uses the point saved through LastContextMenuPoint, which takes precedence
                    // over the current mouse position.
                    pos.y = m_ptLastContextMenu.Y;
                }
                else
                {
                    // This is a right hand side context menu, place it under the mouse
                    Point ptCurrent = Control.MousePosition;
                    pos.x = ptCurrent.X;
                    pos.y = Control.MousePosition.Y;
                }

                if (!bOwnedByContextMenu)
                    pos.Rectangle = UIUtilities.PlaceInWorkspaceUnionAppBar(pos.Rectangle, m_form);
            }
            // Copies the adjusted struct back into the message's LParam buffer, which is where the
            // window's new position is read from.
            Marshal.StructureToPtr(pos, m.LParam, true/*might not be necessary in this managed-only scenario*/);
        }

        #endregion
    }
}
