// Stand-in for the VSTO runtime (see AddInBase.cs): the ribbon designer's split buttons, menus and dialog
// launchers, and the read-only view of an add-in's ribbons (Globals.Ribbons).
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Tools.Ribbon
{
    public enum RibbonButtonType
    {
        Button,
        ToggleButton
    }

    public interface RibbonReadOnlyCollection : IEnumerable<IRibbonExtension>
    {
        IRibbonExtension GetRibbon(Type customRibbonType);

        IList<IRibbonExtension> GetRibbonContextCollection(object contextWindow, Type customRibbonType);
    }

    /// <summary>
    /// A button with a menu of items. As a toggle button it is Checked while pressed; pressing it changes
    /// Checked, then raises Click.
    /// </summary>
    public class RibbonSplitButton : RibbonButton
    {
        public RibbonButtonType ButtonType { get; set; }

        private bool m_bChecked;

        public bool Checked { get => m_bChecked; set { m_bChecked = value; OnChanged(); } }

        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    /// <summary>
    /// A menu: its label, image and items.
    /// </summary>
    public class RibbonMenu : RibbonControl
    {
        public System.Drawing.Image Image { get; set; }

        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    /// <summary>
    /// The button in a group's corner that raises the group's DialogLauncherClick.
    /// </summary>
    public class RibbonDialogLauncher : RibbonControl
    {
        internal RibbonGroup Group { get; set; }
    }
}
