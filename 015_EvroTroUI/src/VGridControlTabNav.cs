/*
 * Makes Tab and Shift+Tab leave the vertical grid at its ends instead of stopping there. When the
 * grid gets focus from the Tab key, OnGotFocus places it on the first row, or on the last row when
 * Shift is held. Keys pressed inside an open editor arrive through RaiseEditorKeyDown and the rest
 * through OnKeyDown. Both ask BeforeKeyDown whether the key should leave the grid before the base
 * handler runs, then close the editor, restore the row that had focus, and move focus to the
 * neighbouring control on the form.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid.Rows;

namespace EvroTro.UI
{
    using DevExpress.XtraVerticalGrid;
    using System.ComponentModel;

    public class VGridControlTabNav : VGridControl
    {
        /// <summary>
        /// Result of BeforeKeyDown: stay in the grid, or move to the next or previous control.
        /// </summary>
        private enum Navigate
        {
            None,
            Next,
            Prev
        }

        private IContainer components = null;
        
        public VGridControlTabNav()
        {
            InitializeComponent();
        }

        protected override void OnGotFocus (EventArgs e)
        {
            base.OnGotFocus(e);

            //
            //  If we didn't get focus via the mouse then we need to determine which direction we are tabbing and move the
            //  focus to the first or last row in the grid
            //
            if (!IsClosingEditor && MouseButtons == MouseButtons.None && Win32.IsKeyDown(Keys.Tab))
            {
                // Shift+Tab means focus came from the following control, so the grid starts at its
                // last row.
                if ((ModifierKeys&Keys.Shift)==Keys.Shift)
                    FocusLast();
                else
                    FocusFirst();
            }

        }

        /// <summary>
        /// Returns None unless the grid sits on a form and UseTabKey is on. Tab on the last visible
        /// row gives Next; Shift+Tab on the first visible row gives Prev. For either result
        /// rowToFocus holds the row focused when the key was pressed.
        /// </summary>
        private Navigate BeforeKeyDown(Form f, Keys keys, out BaseRow rowToFocus)
        {
            Navigate navigate = Navigate.None;
            rowToFocus = null;
            if (f != null)
            {
                if (OptionsBehavior.UseTabKey)
                {
                    switch (keys)
                    {

                        case Keys.Tab:
                            if (FocusedRow == GetLastVisible())
                            {
                                rowToFocus   = FocusedRow;
                                navigate     = Navigate.Next;
                            }
                            break;
                            
                        case Keys.Shift|Keys.Tab:
                            // If the first visible row is a category and its first child (Index 0)
                            // is focused, Shift+Tab also leaves the grid.
                            if (FocusedRow == GetFirstVisible() || (FocusedRow.Index==0 && FocusedRow.ParentRow == GetFirstVisible()))
                            {
                                rowToFocus = FocusedRow;
                                navigate   = Navigate.Prev;
                            }
                            break;
                    }
                }
            }
            return navigate;
        }

        protected override void RaiseEditorKeyDown(KeyEventArgs e)
        {
            Form f = this.FindForm();
            BaseRow rowToFocus = null;
            Navigate navigate = BeforeKeyDown(f, e.KeyData, out rowToFocus);
            // The decision was taken before this call because the base handler may move the
            // focused row.
            base.RaiseEditorKeyDown(e);
            switch (navigate)
            {
                case Navigate.Next:
                    CloseEditor();
                    // Puts back the row that had focus before the base handler ran.
                    FocusedRow = rowToFocus;
                    // Arguments: forward, tab stops only, nested controls included, wrapping past
                    // the last control.
                    f.SelectNextControl(this,true,true,true, true);
                    break;
                case Navigate.Prev:
                    CloseEditor();
                    FocusedRow = rowToFocus;
                    f.SelectNextControl(this,false,true,true, true);
                    break;
                
            }
        }

        /// <summary>
        /// Same steps as RaiseEditorKeyDown, for keys the grid receives while no editor is open.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            Form f = this.FindForm();
            BaseRow rowToFocus = null;
            Navigate navigate = BeforeKeyDown(f, e.KeyData, out rowToFocus);
            base.OnKeyDown(e);
            switch (navigate)
            {
                case Navigate.Next:
                    CloseEditor();
                    FocusedRow = rowToFocus;
                    f.SelectNextControl(this,true,true,true, true);
                    break;
                case Navigate.Prev:
                    CloseEditor();
                    FocusedRow = rowToFocus;
                    f.SelectNextControl(this,false,true,true, true);
                    break;


            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);

        }
    }
}
