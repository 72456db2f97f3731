/*
 * Shows a modal dialog that lists candidate contacts in a two-column grid (name and number),
 * sorted by name, and lets the user pick one. The caller passes the candidates and the prompt
 * token through SetChoices, shows the form, then reads SelectedContactItem. That property is
 * filled in OnClosing from the focused row, but only when DialogResult is OK; otherwise it is
 * null. Double-clicking a row presses OK for the user. The name cells are padded with spaces in
 * CustomColumnDisplayText, so that CustomDrawCell can paint a 16x16 contact image in the freed
 * space at the left.
 */
using System;
using System.Collections.Generic;
using Conv = System.Convert;
using Env = System.Environment;

using DevExpress.XtraEditors;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using System.Drawing;

using EvroTro.PCM.Utils;

namespace EvroTro.PCM.Controls
{
    public class QuickDialerChooserForm : DevExpress.XtraEditors.XtraForm
    {
        #region Constructors
        
        public QuickDialerChooserForm()
        {
            InitializeComponent();

            Text = EvroTro.PCM.Controls.Properties.LocalizableStrings.QuickDialerChooserForm;
            m_wndBnOK.Text = EvroTro.PCM.Controls.Properties.LocalizableStrings.OK;
            m_wndBnCancel.Text = EvroTro.PCM.Controls.Properties.LocalizableStrings.Cancel;

            // m_sToken is still empty here, so the prompt shows an empty token until SetChoices
            // calls UpdateFormData.
            m_wndLabelPrompt.Text = string.Format(EvroTro.PCM.Controls.Properties.LocalizableStrings.QuickDialerChooserFormPrompt, m_sToken);

            m_colName.Caption = EvroTro.PCM.Controls.Properties.LocalizableStrings.ColumnName;
            m_colNumber.Caption = EvroTro.PCM.Controls.Properties.LocalizableStrings.ColumnNumber;
        }

        #endregion
        
        #region Properties
        
        /// <summary>
        /// Gets the selected ContactItem or null.
        /// </summary>
        internal ContactItem SelectedContactItem
        {
            get { return m_ciSelected; }
        }

        #endregion

        #region Overridden Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Items added by SetChoices before the form loads are already in this same list, so
            // binding here shows them.
            m_wndGridNames.DataSource = m_listChoices;

            UpdateFormData();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // The "as" cast leaves null when the focused row is not a ContactItem, so callers
                // must still check for null after OK.
                m_ciSelected = m_viewGrid.GetRow(m_viewGrid.FocusedRowHandle) as ContactItem;
            }
            else
            {
                // Cancel or closing from the title bar also clears any value a double-click stored
                // earlier.
                m_ciSelected = null;
            }

            base.OnClosing(e);
        }

        #endregion
        
        #region Public Methods

        /// <summary>
        /// Sets the contact items for showing in the chooser.  Note that zero items will be
        /// set up to eliminate all choices.
        /// </summary>
        internal void SetChoices(List<ContactItem> lci, string sToken)
        {
            // The list is cleared and refilled rather than replaced, because the grid stays bound
            // to this same instance. A null lci leaves the list empty.
            m_listChoices.Clear();

            if (lci != null)
            {
                m_listChoices.AddRange(lci);
            }

            m_sToken = sToken;

            UpdateFormData();
        }

        #endregion

        #region Private Methods

        private void UpdateFormData()
        {
            m_wndLabelPrompt.Text = string.Format(EvroTro.PCM.Controls.Properties.LocalizableStrings.QuickDialerChooserFormPrompt, m_sToken);

            // Before the handle exists the grid is refreshed by the OnLoad binding instead, so
            // only the prompt text changes here.
            if (IsHandleCreated)
            {
                m_wndGridNames.RefreshDataSource();
            }
        }


        /// <summary>
        /// Draws a small contact picture at the left of the name cell.
        /// </summary>
        private void m_viewGrid_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {

            if (e.Column == m_colName)
            {
                ContactItem ciThis = m_viewGrid.GetRow(e.RowHandle) as ContactItem;
                if (ciThis != null)
                {
                    Bitmap bmpThis = PCMUtilities.GetContactImage(ciThis);
                    if (bmpThis != null)
                    {
                        // The background and the padded text are painted first, then the icon over
                        // the leading spaces. For a 20-pixel-high cell, the icon top is Bounds.Top
                        // + (20 - 16) / 2 = Top + 2.
                        e.Appearance.DrawBackground(e.Cache, e.Bounds);
                        e.Appearance.DrawString(e.Cache, e.DisplayText, e.Bounds);
                        e.Graphics.DrawImage(bmpThis,
                                    e.Bounds.Left, e.Bounds.Top +
                                    (e.Bounds.Height - 16) / 2, 16, 16);
                        // Marking the event handled stops the grid's default painting from
                        // covering the icon. Without an image, default painting runs and shows the
                        // padded text only.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Adds some extra spaces to push the string to the right to leave
        /// room for the contact picture.
        /// </summary>
        private void m_viewGrid_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column == m_colName)
            {
                ContactItem ciThis = m_viewGrid.GetRow(e.RowHandle) as ContactItem;
                if (ciThis != null)
                {
                    // The leading spaces reserve room at the left of the cell for the 16-pixel
                    // icon drawn in CustomDrawCell.
                    e.DisplayText = msr_sOneIconPad + ciThis.Name;
                }
            }
        }

        private void m_wndGridNames_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            GridHitInfo result = m_viewGrid.CalcHitInfo(e.Location);

            // Negative row handles denote non-data rows, so they are excluded along with clicks
            // outside any row.
            if (result != null && result.InRow && result.RowHandle >= 0)
            {
                m_ciSelected = m_viewGrid.GetRow(result.RowHandle) as ContactItem;
                if (m_ciSelected != null)
                {
                    // PerformClick closes the form with DialogResult.OK through the button, and
                    // OnClosing then resets m_ciSelected from the focused row.
                    m_wndBnOK.PerformClick();
                }
            }
        }

        #endregion

        #region Private Member Variables

        private ContactItem m_ciSelected;

        /// <summary>
        /// This instance is the grid's DataSource, so it must not be reassigned after OnLoad.
        /// </summary>
        private List<ContactItem> m_listChoices = new List<ContactItem>();
        private string m_sToken = String.Empty;

        private static readonly string msr_sOneIconPad = "      ";
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_wndLabelPrompt = new DevExpress.XtraEditors.LabelControl();
            this.m_wndGridNames = new DevExpress.XtraGrid.GridControl();
            this.m_viewGrid = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.m_colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_colNumber = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_wndBnOK = new DevExpress.XtraEditors.SimpleButton();
            this.m_wndBnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_wndGridNames)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_viewGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // m_wndLabelPrompt
            // 
            this.m_wndLabelPrompt.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.m_wndLabelPrompt.Location = new System.Drawing.Point(12, 12);
            this.m_wndLabelPrompt.Name = "m_wndLabelPrompt";
            this.m_wndLabelPrompt.Size = new System.Drawing.Size(260, 26);
            this.m_wndLabelPrompt.TabIndex = 0;
            this.m_wndLabelPrompt.Text = "_More than one \"xxx\" was found.. Please select the recipient to use:";
            // 
            // m_wndGridNames
            // 
            // 
            // m_wndGridNames.EmbeddedNavigator
            // 
            this.m_wndGridNames.EmbeddedNavigator.Name = "";
            this.m_wndGridNames.Location = new System.Drawing.Point(12, 44);
            this.m_wndGridNames.MainView = this.m_viewGrid;
            this.m_wndGridNames.Name = "m_wndGridNames";
            this.m_wndGridNames.Size = new System.Drawing.Size(260, 179);
            this.m_wndGridNames.TabIndex = 1;
            this.m_wndGridNames.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_viewGrid});
            this.m_wndGridNames.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.m_wndGridNames_MouseDoubleClick);
            // 
            // m_viewGrid
            // 
            this.m_viewGrid.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.m_colName,
            this.m_colNumber});
            this.m_viewGrid.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.m_viewGrid.GridControl = this.m_wndGridNames;
            this.m_viewGrid.Name = "m_viewGrid";
            this.m_viewGrid.OptionsBehavior.Editable = false;
            this.m_viewGrid.OptionsCustomization.AllowColumnMoving = false;
            this.m_viewGrid.OptionsCustomization.AllowFilter = false;
            this.m_viewGrid.OptionsCustomization.AllowGroup = false;
            this.m_viewGrid.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.m_viewGrid.OptionsSelection.EnableAppearanceHideSelection = false;
            this.m_viewGrid.OptionsView.ShowDetailButtons = false;
            this.m_viewGrid.OptionsView.ShowGroupPanel = false;
            this.m_viewGrid.OptionsView.ShowHorzLines = false;
            this.m_viewGrid.OptionsView.ShowIndicator = false;
            this.m_viewGrid.OptionsView.ShowPreviewLines = false;
            this.m_viewGrid.OptionsView.ShowVertLines = false;
            this.m_viewGrid.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.m_colName, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.m_viewGrid.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.m_viewGrid_CustomColumnDisplayText);
            this.m_viewGrid.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.m_viewGrid_CustomDrawCell);
            //
            // m_colName
            // 
            this.m_colName.Caption = "_Name";
            this.m_colName.FieldName = "Name";
            this.m_colName.Name = "m_colName";
            this.m_colName.Visible = true;
            this.m_colName.VisibleIndex = 0;
            // 
            // m_colNumber
            // 
            this.m_colNumber.Caption = "_Number";
            this.m_colNumber.FieldName = "ExtensionOrPDLNumber";
            this.m_colNumber.Name = "m_colNumber";
            this.m_colNumber.Visible = true;
            this.m_colNumber.VisibleIndex = 1;
            // 
            // m_wndBnOK
            // 
            this.m_wndBnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_wndBnOK.Location = new System.Drawing.Point(116, 229);
            this.m_wndBnOK.Name = "m_wndBnOK";
            this.m_wndBnOK.Size = new System.Drawing.Size(75, 23);
            this.m_wndBnOK.TabIndex = 2;
            this.m_wndBnOK.Text = "_OK";
            // 
            // m_wndBnCancel
            // 
            this.m_wndBnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_wndBnCancel.Location = new System.Drawing.Point(197, 229);
            this.m_wndBnCancel.Name = "m_wndBnCancel";
            this.m_wndBnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_wndBnCancel.TabIndex = 3;
            this.m_wndBnCancel.Text = "_Cancel";
            // 
            // QuickDialerChooserForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.m_wndBnCancel);
            this.Controls.Add(this.m_wndBnOK);
            this.Controls.Add(this.m_wndGridNames);
            this.Controls.Add(this.m_wndLabelPrompt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuickDialerChooserForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "_Check Names";
            ((System.ComponentModel.ISupportInitialize)(this.m_wndGridNames)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_viewGrid)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// System supplied Dispose() for Designer Support
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private DevExpress.XtraEditors.LabelControl m_wndLabelPrompt;
        private DevExpress.XtraGrid.GridControl m_wndGridNames;
        private DevExpress.XtraGrid.Views.Grid.GridView m_viewGrid;
        private DevExpress.XtraEditors.SimpleButton m_wndBnOK;
        private DevExpress.XtraEditors.SimpleButton m_wndBnCancel;
        private DevExpress.XtraGrid.Columns.GridColumn m_colName;
        private DevExpress.XtraGrid.Columns.GridColumn m_colNumber;

        #endregion
    }
}
