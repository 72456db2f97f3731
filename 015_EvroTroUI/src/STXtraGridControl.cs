/*
 * Swaps the grid's default view for STXtraGridView by registering it under the name "PCMGridView",
 * so CreateDefaultView, the registrator's ViewName and the view's own ViewName must all return
 * that same string. The registrator builds the view and its STXtraGridHandler, and the handler
 * supplies STXtraGridDragManager in place of the standard drag manager. That manager recalculates
 * drop positions: when a dragged item is outside both the grid's view and the column customization
 * form, the position is forced valid with index -100, and DoDragging turns that index into a Link
 * cursor effect.
 */
using System;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Handler;
using DevExpress.XtraGrid.Views.Layout.Handler;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Grid.Handler;
using System.Reflection;
using DevExpress.XtraGrid.Dragging;
using System.Drawing;
using System.Windows.Forms;

namespace EvroTro.UI
{
    /// <summary>
    /// Custom grid view that inherits from grid view 
    /// </summary>
    public class STXtraGridView : DevExpress.XtraGrid.Views.Grid.GridView
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public STXtraGridView() : this(null) { }
        /// <summary>
        /// Supply the Grid Control to create STXtraGridView
        /// </summary>
        /// <param name="grid">Grid Control</param>
        public STXtraGridView(DevExpress.XtraGrid.GridControl grid)
            : base(grid)
        {

        }
        /// <summary>
        /// Override the view name for this custom view to a unique name
        /// </summary>
        protected override string ViewName
        {
            get { return "PCMGridView"; }
        }
    }

    /// <summary>
    /// Grid control with a unique default view (see method below) and custom view registrator
    /// </summary>
    public class STXtraGridControl : DevExpress.XtraGrid.GridControl
    {

        /// <summary>
        /// Create an instance of grid view with a unique view name on the view registrator 
        /// (see method below)
        /// </summary>
        /// <returns></returns>
        protected override DevExpress.XtraGrid.Views.Base.BaseView CreateDefaultView()
        {
            // The lookup by name finds STXtraGridViewInfoRegistrator only because
            // RegisterAvailableViewsCore has added it to the registered views.
            return CreateView("PCMGridView");
        }

        /// <summary>
        /// Register the new custom view with the existing grid view(s) -> i.e. Grid, Layout/Card
        /// </summary>
        /// <param name="collection">Registered views</param>
        protected override void RegisterAvailableViewsCore(DevExpress.XtraGrid.Registrator.InfoCollection collection)
        {
            // Keeps the standard registrations so the built-in views remain available next to the
            // custom one.
            base.RegisterAvailableViewsCore(collection);
            //Add to view collection
            collection.Add(new STXtraGridViewInfoRegistrator());
        }
    }

    /// <summary>
    /// Register a custom grid view
    /// </summary>
    public class STXtraGridViewInfoRegistrator : DevExpress.XtraGrid.Registrator.GridInfoRegistrator
    {
        /// <summary>
        /// Specify the unique view name
        /// </summary>
        public override string ViewName 
        {
            get
            {
                return "PCMGridView";
            }
        }
        /// <summary>
        /// Associate this view's instance (grid view) with it's controller
        /// </summary>
        /// <param name="grid">Grid Control</param>
        /// <returns>BaseView</returns>
        public override BaseView CreateView(GridControl grid)
        {
            return new STXtraGridView(grid);
        }
        /// <summary>
        /// Create the controller for this view instance
        /// </summary>
        /// <param name="view">Current view</param>
        /// <returns></returns>
        public override DevExpress.XtraGrid.Views.Base.Handler.BaseViewHandler CreateHandler(BaseView view)
        {
            // The as cast yields null for any view other than STXtraGridView; views built by
            // CreateView above are STXtraGridView instances.
            return new STXtraGridHandler(view as STXtraGridView);
        }
    }

    /// <summary>
    /// Custom grid view's controller 
    /// </summary>
    public class STXtraGridHandler : DevExpress.XtraGrid.Views.Grid.Handler.GridHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gridView">Custom Grid View (STXtraGridView)</param>
        public STXtraGridHandler(DevExpress.XtraGrid.Views.Grid.GridView gridView) : base(gridView) { }

        /// <summary>
        /// Supply with the cusom drag view handler
        /// We override the default drag handler because we'd like to provide a "Remove Column" drag-drop
        /// feature in the Column Customization Form.
        /// </summary>
        /// <returns>STXtraGridDragManager</returns>
        protected override DevExpress.XtraGrid.Dragging.GridDragManager CreateDragManager()
        {
            return new STXtraGridDragManager(View);
        }
    }

    /// <summary>
    /// Our custom drap view manager
    /// </summary>
    internal class STXtraGridDragManager : DevExpress.XtraGrid.Dragging.GridDragManager
    {
        /// <summary>
        /// Backs LastPosition; DoDragging and ClearLastPosition replace it with a new object
        /// instead of changing it.
        /// </summary>
        private DevExpress.XtraGrid.Dragging.PositionInfo posInfo;

        public STXtraGridDragManager(DevExpress.XtraGrid.Views.Grid.GridView view) : base(view) 
        {
            posInfo = new DevExpress.XtraGrid.Dragging.PositionInfo();
        }

        protected override void ClearLastPosition()
        {
            posInfo = new DevExpress.XtraGrid.Dragging.PositionInfo();
        }

        public override DevExpress.XtraGrid.Dragging.PositionInfo LastPosition
        {
            get
            {
                return posInfo;
            }
        }

        /// <summary>
        /// Converts the screen point to grid client coordinates and runs it through Calc.
        /// Highlighting is hidden and reshown only when the new position differs from the stored
        /// one. The cursor effect is None for an invalid position, Copy for a valid one, Link for
        /// index -100 and Move for any valid index below -100; for example a header dragged outside
        /// the view rectangle and away from the customization form gets index -100 from Calc and
        /// shows Link.
        /// </summary>
        public override void DoDragging(Point screenPoint)
        {
            Point p = View.GridControl.PointToClient(screenPoint);
            DevExpress.XtraGrid.Dragging.PositionInfo info = Calc(ViewInfo.CalcHitInfo(p));
            if (!info.IsEquals(LastPosition)) {
                HideDropTargetHighlighting();
                posInfo = info;
                ShowDropTargetHighlighting();
            }
            DragDropEffects e = LastPosition.Valid ? DragDropEffects.Copy : DragDropEffects.None;
            if (LastPosition.Valid && LastPosition.Index <= -100)
            {
                e = LastPosition.Index == -100 ? DragDropEffects.Link : DragDropEffects.Move;
            }
            DevExpress.XtraGrid.Dragging.DragManager.DragMaster.DoDrag(screenPoint, e);
        }

        public override DevExpress.XtraGrid.Dragging.PositionInfo Calc(GridHitInfo hit)
        {
            // The base result is kept unless the customization form is absent or the mouse is
            // outside its bounds, and the hit point also lies outside the view rectangle.
            DevExpress.XtraGrid.Dragging.PositionInfo info = base.Calc(hit);
            // Control.MousePosition and the form's Bounds are both in screen coordinates, whereas
            // the hit point checked next is in grid client coordinates.
            if (View.CustomizationForm == null || 
                View.CustomizationForm.Bounds.Contains(Control.MousePosition) == false)
            {
                if (!ViewRectContainsPoint(hit.HitPoint))
                {
                    SetColumnRemovePosition(info); 
                }
            }
            return info;
        }

        /// <summary>
        /// Invokes the non-public SetIndex method of PositionInfo through reflection to store index
        /// -100, then sets Valid so DoDragging treats the position as a drop target even when the
        /// base calculation found none. If SetIndex cannot be found, GetMethod returns null and the
        /// Invoke call throws.
        /// </summary>
        private void SetColumnRemovePosition(DevExpress.XtraGrid.Dragging.PositionInfo pos)
        {
            // Resetting the index on the grid so that the grid does not re-position
            typeof(DevExpress.XtraGrid.Dragging.PositionInfo).GetMethod("SetIndex",
                    System.Reflection.BindingFlags.NonPublic | 
                    System.Reflection.BindingFlags.Instance).
                Invoke(pos, new object[] { -100 });
            pos.Valid = true;
        }
    }
}
