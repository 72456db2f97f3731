/*
 * Stand-in for DevExpress.XtraGrid (DevExpress is not served): a grid control over a plain
 * DataGridView. Its main view shows the rows of the data source (a list), sorted
 * by the view's sort columns, in the visible columns taken in VisibleIndex order; a cell shows the
 * value of the row's property named by the column's FieldName (passed through
 * CustomColumnDisplayText), a column with a check, picture or combo box repository item shows a
 * check box, a picture or a drop-down list of the item's values, and editing a cell sets the
 * property. A row handle is a row's place in the view; GetRow gives its data object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.Data
{
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}

namespace DevExpress.XtraGrid
{
    public class GridControl : Control, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;

        private readonly DataGridView m_grid = new DataGridView();
        private readonly ViewCollection m_views = new ViewCollection();
        private readonly RepositoryItemCollection m_repositoryItems = new RepositoryItemCollection();
        private readonly ControlNavigator m_navigator = new ControlNavigator();
        private BaseView m_mainView;
        private object m_oDataSource;

        public GridControl()
        {
            m_grid.Dock = DockStyle.Fill;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.AllowUserToResizeRows = false;
            m_grid.RowHeadersVisible = false;
            m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_grid.BackgroundColor = SystemColors.Window;
            m_grid.MouseClick += delegate (object sender, MouseEventArgs e) { OnMouseClick(e); };
            m_grid.MouseDoubleClick += delegate (object sender, MouseEventArgs e) { OnMouseDoubleClick(e); };
            Controls.Add(m_grid);
        }

        /// <summary>The DataGridView the grid shows its main view in.</summary>
        internal DataGridView Grid { get { return m_grid; } }

        public BaseView MainView
        {
            get { return m_mainView; }
            set
            {
                m_mainView = value;
                if (value != null)
                    value.GridControl = this;
            }
        }

        public ViewCollection ViewCollection { get { return m_views; } }

        public RepositoryItemCollection RepositoryItems { get { return m_repositoryItems; } }

        public ControlNavigator EmbeddedNavigator { get { return m_navigator; } }

        /// <summary>The rows: a list of objects whose properties the columns show.</summary>
        public object DataSource
        {
            get { return m_oDataSource; }
            set
            {
                m_oDataSource = value;
                RefreshDataSource();
            }
        }

        /// <summary>Shows the data source's rows anew.</summary>
        public void RefreshDataSource()
        {
            if (m_mainView != null)
                m_mainView.RefreshData();
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            RefreshDataSource();
        }
    }

    public class ViewCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views)
        {
            foreach (BaseView view in views)
                Add(view);
        }
    }

    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items)
        {
            foreach (RepositoryItem item in items)
                Add(item);
        }
    }

    public class ControlNavigator
    {
        private string m_strName = string.Empty;

        public string Name { get { return m_strName; } set { m_strName = value; } }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        private bool m_bAllowEdit = true;

        public bool AllowEdit { get { return m_bAllowEdit; } set { m_bAllowEdit = value; } }
    }

    public class OptionsColumnFilter
    {
        private bool m_bAllowAutoFilter = true;
        private bool m_bAllowFilter = true;

        public bool AllowAutoFilter { get { return m_bAllowAutoFilter; } set { m_bAllowAutoFilter = value; } }
        public bool AllowFilter { get { return m_bAllowFilter; } set { m_bAllowFilter = value; } }
    }

    public class GridColumn
    {
        private string m_strCaption = string.Empty;
        private string m_strFieldName = string.Empty;
        private string m_strName = string.Empty;
        private string m_strToolTip = string.Empty;
        private RepositoryItem m_columnEdit;
        private bool m_bVisible;
        private int m_nVisibleIndex = -1;
        private int m_nWidth = 75;
        private readonly OptionsColumn m_optionsColumn = new OptionsColumn();
        private readonly OptionsColumnFilter m_optionsFilter = new OptionsColumnFilter();

        internal event EventHandler Changed;

        public string Caption { get { return m_strCaption; } set { m_strCaption = value; OnChanged(); } }
        public string FieldName { get { return m_strFieldName; } set { m_strFieldName = value; OnChanged(); } }
        public string Name { get { return m_strName; } set { m_strName = value; } }
        public string ToolTip { get { return m_strToolTip; } set { m_strToolTip = value; OnChanged(); } }
        public RepositoryItem ColumnEdit { get { return m_columnEdit; } set { m_columnEdit = value; OnChanged(); } }
        public bool Visible { get { return m_bVisible; } set { m_bVisible = value; OnChanged(); } }
        public int VisibleIndex { get { return m_nVisibleIndex; } set { m_nVisibleIndex = value; OnChanged(); } }
        public int Width { get { return m_nWidth; } set { m_nWidth = value; OnChanged(); } }
        public OptionsColumn OptionsColumn { get { return m_optionsColumn; } }
        public OptionsColumnFilter OptionsFilter { get { return m_optionsFilter; } }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        internal event EventHandler Changed;

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn column in columns)
                Add(column);
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            item.Changed += Item_Changed;
            Item_Changed(this, EventArgs.Empty);
        }

        private void Item_Changed(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    public class GridColumnSortInfo
    {
        private readonly GridColumn m_column;
        private readonly ColumnSortOrder m_eSortOrder;

        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            m_column = column;
            m_eSortOrder = sortOrder;
        }

        public GridColumn Column { get { return m_column; } }
        public ColumnSortOrder SortOrder { get { return m_eSortOrder; } }
    }

    public class GridColumnSortInfoCollection : Collection<GridColumnSortInfo>
    {
        public void AddRange(GridColumnSortInfo[] infos)
        {
            foreach (GridColumnSortInfo info in infos)
                Add(info);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode
    {
        Default,
        ShowAlways,
        Never
    }

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        private readonly GridColumn m_column;
        private readonly int m_nRowHandle;
        private readonly object m_oValue;
        private string m_strDisplayText;

        public CustomColumnDisplayTextEventArgs(GridColumn column, int rowHandle, object value, string displayText)
        {
            m_column = column;
            m_nRowHandle = rowHandle;
            m_oValue = value;
            m_strDisplayText = displayText;
        }

        public GridColumn Column { get { return m_column; } }
        public int RowHandle { get { return m_nRowHandle; } }
        public object Value { get { return m_oValue; } }
        public string DisplayText { get { return m_strDisplayText; } set { m_strDisplayText = value; } }
    }

    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class RowCellCustomDrawEventArgs : EventArgs
    {
        private readonly GridColumn m_column;
        private readonly int m_nRowHandle;
        private readonly Graphics m_graphics;
        private readonly Rectangle m_rcBounds;
        private readonly AppearanceObject m_appearance;
        private readonly string m_strDisplayText;

        public RowCellCustomDrawEventArgs(GridColumn column, int rowHandle, Graphics graphics, Rectangle bounds, AppearanceObject appearance, string displayText)
        {
            m_column = column;
            m_nRowHandle = rowHandle;
            m_graphics = graphics;
            m_rcBounds = bounds;
            m_appearance = appearance;
            m_strDisplayText = displayText;
        }

        public GridColumn Column { get { return m_column; } }
        public int RowHandle { get { return m_nRowHandle; } }
        public Graphics Graphics { get { return m_graphics; } }
        public Rectangle Bounds { get { return m_rcBounds; } }
        public AppearanceObject Appearance { get { return m_appearance; } }
        public GraphicsCache Cache { get { return new GraphicsCache(m_graphics); } }
        public string DisplayText { get { return m_strDisplayText; } }
        /// <summary>Set by a handler that painted the cell whole; else the grid paints it after the handler.</summary>
        public bool Handled { get; set; }
    }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class BaseView : Component, ISupportInitialize
    {
        private GridControl m_gridControl;
        private string m_strName = string.Empty;

        public string Name { get { return m_strName; } set { m_strName = value; } }

        public GridControl GridControl
        {
            get { return m_gridControl; }
            set
            {
                if (m_gridControl == value)
                    return;
                m_gridControl = value;
                if (value != null)
                    OnGridControlChanged();
            }
        }

        internal virtual void OnGridControlChanged()
        {
        }

        /// <summary>Shows the grid's data source anew.</summary>
        public virtual void RefreshData()
        {
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            RefreshData();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle
    {
        None,
        CellFocus,
        RowFocus
    }

    public class GridOptionsBehavior
    {
        private bool m_bEditable = true;

        public bool Editable { get { return m_bEditable; } set { m_bEditable = value; } }
    }

    public class GridOptionsCustomization
    {
        private bool m_bAllowColumnMoving = true;
        private bool m_bAllowFilter = true;
        private bool m_bAllowGroup = true;
        private bool m_bAllowSort = true;

        public bool AllowColumnMoving { get { return m_bAllowColumnMoving; } set { m_bAllowColumnMoving = value; } }
        public bool AllowFilter { get { return m_bAllowFilter; } set { m_bAllowFilter = value; } }
        public bool AllowGroup { get { return m_bAllowGroup; } set { m_bAllowGroup = value; } }
        public bool AllowSort { get { return m_bAllowSort; } set { m_bAllowSort = value; } }
    }

    public class GridOptionsSelection
    {
        private bool m_bEnableAppearanceFocusedCell = true;
        private bool m_bEnableAppearanceHideSelection = true;
        private bool m_bMultiSelect;

        public bool EnableAppearanceFocusedCell { get { return m_bEnableAppearanceFocusedCell; } set { m_bEnableAppearanceFocusedCell = value; } }
        public bool EnableAppearanceHideSelection { get { return m_bEnableAppearanceHideSelection; } set { m_bEnableAppearanceHideSelection = value; } }
        public bool MultiSelect { get { return m_bMultiSelect; } set { m_bMultiSelect = value; } }
    }

    public class GridOptionsView
    {
        private ShowFilterPanelMode m_eShowFilterPanelMode = ShowFilterPanelMode.Default;
        private bool m_bShowGroupPanel = true;
        private bool m_bShowDetailButtons = true;
        private bool m_bShowHorzLines = true;
        private bool m_bShowVertLines = true;
        private bool m_bShowIndicator = true;
        private bool m_bShowPreviewLines = true;

        public ShowFilterPanelMode ShowFilterPanelMode { get { return m_eShowFilterPanelMode; } set { m_eShowFilterPanelMode = value; } }
        public bool ShowGroupPanel { get { return m_bShowGroupPanel; } set { m_bShowGroupPanel = value; } }
        public bool ShowDetailButtons { get { return m_bShowDetailButtons; } set { m_bShowDetailButtons = value; } }
        public bool ShowHorzLines { get { return m_bShowHorzLines; } set { m_bShowHorzLines = value; } }
        public bool ShowVertLines { get { return m_bShowVertLines; } set { m_bShowVertLines = value; } }
        public bool ShowIndicator { get { return m_bShowIndicator; } set { m_bShowIndicator = value; } }
        public bool ShowPreviewLines { get { return m_bShowPreviewLines; } set { m_bShowPreviewLines = value; } }
    }

    public class GridView : BaseView
    {
        private readonly GridColumnCollection m_columns = new GridColumnCollection();
        private readonly GridColumnSortInfoCollection m_sortInfo = new GridColumnSortInfoCollection();
        private readonly GridOptionsBehavior m_optionsBehavior = new GridOptionsBehavior();
        private readonly GridOptionsCustomization m_optionsCustomization = new GridOptionsCustomization();
        private readonly GridOptionsSelection m_optionsSelection = new GridOptionsSelection();
        private readonly GridOptionsView m_optionsView = new GridOptionsView();
        private DrawFocusRectStyle m_eFocusRectStyle = DrawFocusRectStyle.CellFocus;
        private readonly List<object> m_listRows = new List<object>();
        private readonly List<GridColumn> m_listShown = new List<GridColumn>();
        private int m_nLockUpdate;
        private bool m_bRefreshPending;
        private bool m_bFilling;

        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event RowCellCustomDrawEventHandler CustomDrawCell;

        public GridView()
        {
            m_columns.Changed += delegate { if (m_nLockUpdate == 0) BuildColumns(); };
        }

        public GridColumnCollection Columns { get { return m_columns; } }
        public GridColumnSortInfoCollection SortInfo { get { return m_sortInfo; } }
        public GridOptionsBehavior OptionsBehavior { get { return m_optionsBehavior; } }
        public GridOptionsCustomization OptionsCustomization { get { return m_optionsCustomization; } }
        public GridOptionsSelection OptionsSelection { get { return m_optionsSelection; } }
        public GridOptionsView OptionsView { get { return m_optionsView; } }
        public DrawFocusRectStyle FocusRectStyle { get { return m_eFocusRectStyle; } set { m_eFocusRectStyle = value; } }

        private DataGridView Grid { get { return GridControl == null ? null : GridControl.Grid; } }

        internal override void OnGridControlChanged()
        {
            DataGridView grid = Grid;
            grid.CellValueChanged += Grid_CellValueChanged;
            grid.CellPainting += Grid_CellPainting;
            grid.DataError += delegate (object sender, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            grid.CurrentCellDirtyStateChanged += delegate
            {
                if (grid.IsCurrentCellDirty && grid.CurrentCell is DataGridViewCheckBoxCell)
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            BuildColumns();
            RefreshData();
        }

        private void BuildColumns()
        {
            DataGridView grid = Grid;
            if (grid == null)
                return;
            m_listShown.Clear();
            foreach (GridColumn column in m_columns)
            {
                if (column.Visible)
                    m_listShown.Add(column);
            }
            m_listShown.Sort((c1, c2) => c1.VisibleIndex.CompareTo(c2.VisibleIndex));
            grid.Columns.Clear();
            foreach (GridColumn column in m_listShown)
            {
                DataGridViewColumn gridColumn;
                if (column.ColumnEdit is RepositoryItemCheckEdit)
                    gridColumn = new DataGridViewCheckBoxColumn();
                else if (column.ColumnEdit is RepositoryItemPictureEdit)
                    gridColumn = new DataGridViewImageColumn();
                else if (column.ColumnEdit is RepositoryItemComboBox)
                {
                    DataGridViewComboBoxColumn comboColumn = new DataGridViewComboBoxColumn();
                    foreach (object o in ((RepositoryItemComboBox)column.ColumnEdit).Items)
                        comboColumn.Items.Add(o);
                    gridColumn = comboColumn;
                }
                else
                    gridColumn = new DataGridViewTextBoxColumn();
                gridColumn.HeaderText = column.Caption;
                gridColumn.ToolTipText = column.ToolTip;
                gridColumn.Width = column.Width;
                gridColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                gridColumn.ReadOnly = !column.OptionsColumn.AllowEdit;
                grid.Columns.Add(gridColumn);
            }
            grid.ReadOnly = !m_optionsBehavior.Editable;
            grid.MultiSelect = m_optionsSelection.MultiSelect;
        }

        public override void RefreshData()
        {
            DataGridView grid = Grid;
            if (grid == null)
                return;
            if (m_nLockUpdate > 0)
            {
                m_bRefreshPending = true;
                return;
            }
            m_bRefreshPending = false;
            m_listRows.Clear();
            IEnumerable rows = GridControl.DataSource as IEnumerable;
            if (rows != null)
            {
                foreach (object o in rows)
                    m_listRows.Add(o);
            }
            foreach (GridColumnSortInfo info in m_sortInfo)
            {
                GridColumnSortInfo sortInfo = info;
                if (sortInfo.SortOrder == ColumnSortOrder.None)
                    continue;
                List<object> listSorted = new List<object>(m_listRows);
                m_listRows.Clear();
                // A stable sort, so that rows of equal value keep their order.
                int nIndex = 0;
                Dictionary<object, int> dictOrder = new Dictionary<object, int>();
                foreach (object o in listSorted)
                    dictOrder[o] = nIndex++;
                listSorted.Sort((o1, o2) =>
                {
                    int nCompare = Comparer.Default.Compare(GetValue(o1, sortInfo.Column), GetValue(o2, sortInfo.Column));
                    if (sortInfo.SortOrder == ColumnSortOrder.Descending)
                        nCompare = -nCompare;
                    return nCompare != 0 ? nCompare : dictOrder[o1].CompareTo(dictOrder[o2]);
                });
                m_listRows.AddRange(listSorted);
                break;
            }
            List<int> listSelected = new List<int>(GetSelectedRows());
            m_bFilling = true;
            try
            {
                grid.Rows.Clear();
                for (int nRow = 0; nRow < m_listRows.Count; nRow++)
                {
                    object[] aoValues = new object[m_listShown.Count];
                    for (int nColumn = 0; nColumn < m_listShown.Count; nColumn++)
                        aoValues[nColumn] = CellValue(nRow, m_listShown[nColumn]);
                    grid.Rows.Add(aoValues);
                }
            }
            finally
            {
                m_bFilling = false;
            }
            grid.ClearSelection();
            foreach (int nRow in listSelected)
            {
                if (nRow < m_listRows.Count)
                    grid.Rows[nRow].Selected = true;
            }
            grid.Invalidate();
        }

        private static object GetValue(object row, GridColumn column)
        {
            if (row == null)
                return null;
            PropertyDescriptor property = TypeDescriptor.GetProperties(row)[column.FieldName];
            return property == null ? null : property.GetValue(row);
        }

        /// <summary>What the cell shows: the row's value, as text through CustomColumnDisplayText unless a check box or picture shows it.</summary>
        private object CellValue(int nRow, GridColumn column)
        {
            object oValue = GetValue(m_listRows[nRow], column);
            if (column.ColumnEdit is RepositoryItemCheckEdit || column.ColumnEdit is RepositoryItemPictureEdit)
                return oValue;
            CustomColumnDisplayTextEventArgs args = new CustomColumnDisplayTextEventArgs(column, nRow, oValue,
                oValue == null ? string.Empty : oValue.ToString());
            if (CustomColumnDisplayText != null)
                CustomColumnDisplayText(this, args);
            return args.DisplayText;
        }

        /// <summary>An edited cell sets the row's property.</summary>
        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (m_bFilling || e.RowIndex < 0 || e.RowIndex >= m_listRows.Count || e.ColumnIndex < 0 || e.ColumnIndex >= m_listShown.Count)
                return;
            object row = m_listRows[e.RowIndex];
            PropertyDescriptor property = TypeDescriptor.GetProperties(row)[m_listShown[e.ColumnIndex].FieldName];
            if (property != null && !property.IsReadOnly)
                property.SetValue(row, Grid[e.ColumnIndex, e.RowIndex].Value);
        }

        private void Grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (CustomDrawCell == null || e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= m_listShown.Count)
                return;
            bool bSelected = (e.State & DataGridViewElementStates.Selected) != 0;
            AppearanceObject appearance = new AppearanceObject();
            appearance.BackColor = bSelected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;
            appearance.ForeColor = bSelected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
            appearance.Font = e.CellStyle.Font;
            RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(m_listShown[e.ColumnIndex], e.RowIndex, e.Graphics, e.CellBounds, appearance, Convert.ToString(e.FormattedValue));
            CustomDrawCell(this, args);
            if (!args.Handled)
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            e.Handled = true;
        }

        public object GetRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < m_listRows.Count ? m_listRows[rowHandle] : null;
        }

        /// <summary>The focused row; GridControl.InvalidRowHandle when there is none.</summary>
        public int FocusedRowHandle
        {
            get
            {
                DataGridView grid = Grid;
                if (grid == null || grid.CurrentCell == null)
                    return GridControl.InvalidRowHandle;
                return grid.CurrentCell.RowIndex;
            }
            set
            {
                DataGridView grid = Grid;
                if (grid != null && value >= 0 && value < grid.RowCount && grid.ColumnCount > 0)
                    grid.CurrentCell = grid.Rows[value].Cells[0];
            }
        }

        public int[] GetSelectedRows()
        {
            DataGridView grid = Grid;
            List<int> listRows = new List<int>();
            if (grid != null)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                    listRows.Add(row.Index);
            }
            listRows.Sort();
            return listRows.ToArray();
        }

        public void SelectRow(int rowHandle)
        {
            DataGridView grid = Grid;
            if (grid != null && rowHandle >= 0 && rowHandle < grid.RowCount)
                grid.Rows[rowHandle].Selected = true;
        }

        public void ClearSelection()
        {
            if (Grid != null)
                Grid.ClearSelection();
        }

        public void BeginUpdate()
        {
            m_nLockUpdate++;
        }

        public void EndUpdate()
        {
            if (--m_nLockUpdate == 0 && Grid != null)
                RefreshData();
        }

        public void BestFitColumns()
        {
            if (Grid != null)
                Grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        public DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo CalcHitInfo(Point pt)
        {
            DataGridView.HitTestInfo info = Grid.HitTest(pt.X, pt.Y);
            return new DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo(info.Type == DataGridViewHitTestType.Cell, info.RowIndex);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        private readonly bool m_bInRow;
        private readonly int m_nRowHandle;

        public GridHitInfo(bool inRow, int rowHandle)
        {
            m_bInRow = inRow;
            m_nRowHandle = rowHandle;
        }

        public bool InRow { get { return m_bInRow; } }
        public int RowHandle { get { return m_nRowHandle; } }
    }
}
