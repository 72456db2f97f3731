// Stand-in for the VSTO runtime (see AddInBase.cs): ribbons made with the ribbon designer. The runtime
// gives them to the host as customUI XML (RibbonManager), whose callbacks raise the controls' events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public interface IRibbonExtension
    {
    }

    /// <summary>
    /// Makes an add-in's ribbon controls, and knows the ribbons made with it.
    /// </summary>
    public class RibbonFactory
    {
        internal List<RibbonBase> Ribbons { get; } = new List<RibbonBase>();

        public RibbonTab CreateRibbonTab()
        {
            return new RibbonTab();
        }

        public RibbonGroup CreateRibbonGroup()
        {
            return new RibbonGroup();
        }

        public RibbonButton CreateRibbonButton()
        {
            return new RibbonButton();
        }

        public RibbonSplitButton CreateRibbonSplitButton()
        {
            return new RibbonSplitButton();
        }

        public RibbonMenu CreateRibbonMenu()
        {
            return new RibbonMenu();
        }

        public RibbonDialogLauncher CreateRibbonDialogLauncher()
        {
            return new RibbonDialogLauncher();
        }
    }

    /// <summary>
    /// A ribbon of the designer: its tabs, for the kinds of window its RibbonType names (comma-separated
    /// ribbon ids). One ribbon serves every window of its kinds: Context is the window of the latest
    /// callback.
    /// </summary>
    public class RibbonBase : Component, IRibbonExtension
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public event RibbonUIEventHandler Load;

        // Raised when a window of the ribbon closes; the host here does not tell it.
        public event EventHandler Close;

        public RibbonFactory Factory { get; }

        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public string RibbonType { get; set; }

        public object Context { get; internal set; }

        // The windows that show the ribbon.
        private readonly List<IRibbonUI> m_windows = new List<IRibbonUI>();

        internal void OnLoad(IRibbonUI ribbonUI)
        {
            m_windows.Add(ribbonUI);
            Load?.Invoke(this, new RibbonUIEventArgs(ribbonUI));
            ribbonUI.Invalidate();
        }

        internal void Invalidate()
        {
            foreach (IRibbonUI window in m_windows.ToArray())
            {
                try
                {
                    window.Invalidate();
                }
                catch (InvalidOperationException)
                {
                    // The window has closed.
                    m_windows.Remove(window);
                }
            }
        }
    }

    public class RibbonUIEventArgs : EventArgs
    {
        public RibbonUIEventArgs(IRibbonUI ribbonUI)
        {
            RibbonUI = ribbonUI;
        }

        public IRibbonUI RibbonUI { get; }
    }

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control)
        {
            Control = control;
        }

        public RibbonControl Control { get; }
    }

    public abstract class RibbonComponent : Component
    {
        private string m_sLabel;
        private bool m_bVisible = true;

        public string Name { get; set; }

        public string Label { get => m_sLabel; set { m_sLabel = value; OnChanged(); } }

        public bool Visible { get => m_bVisible; set { m_bVisible = value; OnChanged(); } }

        /// <summary>
        /// A property the windows show changed.
        /// </summary>
        internal virtual void OnChanged()
        {
        }
    }

    public class RibbonTab : RibbonComponent
    {
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonComponent
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();

        /// <summary>
        /// The group's dialog launcher; null if it has none. Pressing it raises DialogLauncherClick.
        /// </summary>
        public RibbonDialogLauncher DialogLauncher { get; set; }

        public event RibbonControlEventHandler DialogLauncherClick;

        internal void OnDialogLauncherClick(RibbonControl launcher)
        {
            DialogLauncherClick?.Invoke(this, new RibbonControlEventArgs(launcher));
        }
    }

    /// <summary>
    /// A control of a group. Context is the window whose ribbon it was used on.
    /// </summary>
    public abstract class RibbonControl : RibbonComponent
    {
        private bool m_bEnabled = true;
        private string m_sScreenTip;
        private string m_sSuperTip;

        public bool Enabled { get => m_bEnabled; set { m_bEnabled = value; OnChanged(); } }

        public string ScreenTip { get => m_sScreenTip; set { m_sScreenTip = value; OnChanged(); } }

        public string SuperTip { get => m_sSuperTip; set { m_sSuperTip = value; OnChanged(); } }

        public object Context => Ribbon?.Context;

        internal RibbonBase Ribbon { get; set; }

        /// <summary>
        /// The windows that show the control ask for it again.
        /// </summary>
        internal override void OnChanged()
        {
            Ribbon?.Invalidate();
        }
    }

    public class RibbonButton : RibbonControl
    {
        public event RibbonControlEventHandler Click;

        public System.Drawing.Image Image { get; set; }

        internal virtual void OnClick()
        {
            Click?.Invoke(this, new RibbonControlEventArgs(this));
        }
    }

    /// <summary>
    /// The generated collection of an add-in's ribbons (Globals.Ribbons), or of those of one window.
    /// </summary>
    public abstract class RibbonCollectionBase : IEnumerable<IRibbonExtension>
    {
        private RibbonFactory m_factory;

        protected RibbonCollectionBase()
        {
        }

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            m_factory = factory;
        }

        protected T GetRibbon<T>() where T : RibbonBase
        {
            return (T)m_factory?.Ribbons.Find(ribbon => ribbon is T);
        }

        protected IRibbonExtension GetRibbon(Type customRibbonType)
        {
            return m_factory?.Ribbons.Find(ribbon => customRibbonType.IsInstanceOfType(ribbon));
        }

        protected IList<IRibbonExtension> GetRibbonContextCollection(object contextWindow, Type customRibbonType)
        {
            return m_factory == null ? new List<IRibbonExtension>() : m_factory.Ribbons.FindAll(ribbon => customRibbonType.IsInstanceOfType(ribbon)).ConvertAll(ribbon => (IRibbonExtension)ribbon);
        }

        public IEnumerator<IRibbonExtension> GetEnumerator()
        {
            return (m_factory == null ? new List<IRibbonExtension>() : m_factory.Ribbons.ConvertAll(ribbon => (IRibbonExtension)ribbon)).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The ribbons of a window: one ribbon serves every window, so they are the add-in's.
        /// </summary>
        protected T GetRibbonContextCollection<T>(object contextWindow) where T : RibbonCollectionBase
        {
            ConstructorInfo withFactory = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(RibbonFactory) }, null);
            T collection = withFactory != null ? (T)withFactory.Invoke(new object[] { m_factory }) : (T)Activator.CreateInstance(typeof(T), true);
            collection.m_factory = m_factory;
            return collection;
        }
    }

    /// <summary>
    /// The designer's ribbons as customUI XML for the host: a tab, group and button of XML for each of
    /// theirs, the buttons with callbacks (OnAction, GetLabel, GetVisible, GetEnabled, GetScreentip,
    /// GetSupertip) that find the control by its id, and OnLoad, which raises each ribbon's Load once.
    /// </summary>
    internal sealed class RibbonManager : IRibbonExtensibility
    {
        private static readonly XNamespace msc_ns = "http://schemas.microsoft.com/office/2009/07/customui";

        private readonly List<RibbonBase> m_ribbons = new List<RibbonBase>();
        private readonly HashSet<Tuple<RibbonBase, IRibbonUI>> m_loaded = new HashSet<Tuple<RibbonBase, IRibbonUI>>();
        private readonly Dictionary<string, RibbonControl> m_controls = new Dictionary<string, RibbonControl>();

        public RibbonManager(IRibbonExtension[] ribbons)
        {
            foreach (IRibbonExtension ribbon in ribbons)
            {
                if (ribbon is RibbonBase)
                {
                    m_ribbons.Add((RibbonBase)ribbon);
                }
            }
        }

        public string GetCustomUI(string RibbonID)
        {
            XElement tabs = new XElement(msc_ns + "tabs");
            for (int nRibbon = 0; nRibbon < m_ribbons.Count; nRibbon++)
            {
                RibbonBase ribbon = m_ribbons[nRibbon];
                if (Array.IndexOf(Array.ConvertAll((ribbon.RibbonType ?? string.Empty).Split(','), s => s.Trim()), RibbonID) < 0)
                {
                    continue;
                }
                for (int nTab = 0; nTab < ribbon.Tabs.Count; nTab++)
                {
                    RibbonTab tab = ribbon.Tabs[nTab];
                    XElement xTab = new XElement(msc_ns + "tab", new XAttribute("id", Id(nRibbon, nTab)),
                        new XAttribute("label", tab.Label ?? string.Empty), new XAttribute("visible", tab.Visible ? "true" : "false"));
                    for (int nGroup = 0; nGroup < tab.Groups.Count; nGroup++)
                    {
                        RibbonGroup group = tab.Groups[nGroup];
                        XElement xGroup = new XElement(msc_ns + "group", new XAttribute("id", Id(nRibbon, nTab, nGroup)),
                            new XAttribute("label", group.Label ?? string.Empty), new XAttribute("visible", group.Visible ? "true" : "false"));
                        for (int nItem = 0; nItem < group.Items.Count; nItem++)
                        {
                            XElement xControl = Control(ribbon, group.Items[nItem], Id(nRibbon, nTab, nGroup, nItem));
                            if (xControl != null)
                            {
                                xGroup.Add(xControl);
                            }
                        }
                        if (group.DialogLauncher != null)
                        {
                            group.DialogLauncher.Group = group;
                            xGroup.Add(new XElement(msc_ns + "dialogBoxLauncher", Control(ribbon, group.DialogLauncher, Id(nRibbon, nTab, nGroup) + "_launcher")));
                        }
                        xTab.Add(xGroup);
                    }
                    tabs.Add(xTab);
                }
            }
            if (!tabs.HasElements)
            {
                return null;
            }
            return new XElement(msc_ns + "customUI", new XAttribute("onLoad", nameof(OnLoad)), new XElement(msc_ns + "ribbon", tabs)).ToString();
        }

        /// <summary>
        /// The XML of a control of a group: a button (a toggle button for a split button that toggles), a
        /// split button's or menu's items in a menu after it, a dialog launcher as its button. Null for a
        /// control of another kind.
        /// </summary>
        private XElement Control(RibbonBase ribbon, RibbonControl control, string sId)
        {
            control.Ribbon = ribbon;
            m_controls[sId] = control;
            XElement xControl;
            if (control is RibbonMenu)
            {
                xControl = new XElement(msc_ns + "menu", new XAttribute("id", sId), new XAttribute("getLabel", nameof(GetLabel)));
            }
            else if (control is RibbonSplitButton && ((RibbonSplitButton)control).ButtonType == RibbonButtonType.ToggleButton)
            {
                xControl = new XElement(msc_ns + "toggleButton", new XAttribute("id", sId), new XAttribute("getPressed", nameof(GetPressed)),
                    new XAttribute("onAction", nameof(OnToggle)));
            }
            else if (control is RibbonButton || control is RibbonDialogLauncher)
            {
                xControl = new XElement(msc_ns + "button", new XAttribute("id", sId), new XAttribute("onAction", nameof(OnAction)));
            }
            else
            {
                return null;
            }
            xControl.Add(new XAttribute("getVisible", nameof(GetVisible)), new XAttribute("getEnabled", nameof(GetEnabled)),
                new XAttribute("getScreentip", nameof(GetScreentip)), new XAttribute("getSupertip", nameof(GetSupertip)));
            if (xControl.Attribute("getLabel") == null)
            {
                xControl.Add(new XAttribute("getLabel", nameof(GetLabel)));
            }
            IList<RibbonControl> items = (control as RibbonSplitButton)?.Items ?? (control as RibbonMenu)?.Items;
            if (items == null)
            {
                return xControl;
            }
            XElement xMenu = control is RibbonMenu ? xControl : new XElement(msc_ns + "menu", new XAttribute("id", sId + "_menu"));
            for (int nItem = 0; nItem < items.Count; nItem++)
            {
                XElement xItem = Control(ribbon, items[nItem], sId + "_" + nItem.ToString(CultureInfo.InvariantCulture));
                if (xItem != null)
                {
                    xMenu.Add(xItem);
                }
            }
            return control is RibbonMenu ? xControl : new XElement(msc_ns + "splitButton", new XAttribute("id", sId + "_split"), xControl, xMenu);
        }

        private static string Id(params int[] path)
        {
            return "vsto" + string.Join("_", Array.ConvertAll(path, n => n.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Raises each ribbon's Load once for each window that shows it.
        /// </summary>
        public void OnLoad(IRibbonUI ribbonUI)
        {
            foreach (RibbonBase ribbon in m_ribbons)
            {
                if (m_loaded.Add(Tuple.Create(ribbon, ribbonUI)))
                {
                    ribbon.OnLoad(ribbonUI);
                }
            }
        }

        private RibbonControl Find(IRibbonControl control)
        {
            RibbonControl found = m_controls[control.Id];
            found.Ribbon.Context = control.Context;
            return found;
        }

        public void OnAction(IRibbonControl control)
        {
            RibbonControl found = Find(control);
            if (found is RibbonDialogLauncher)
            {
                ((RibbonDialogLauncher)found).Group.OnDialogLauncherClick(found);
            }
            else
            {
                ((RibbonButton)found).OnClick();
            }
        }

        public void OnToggle(IRibbonControl control, bool pressed)
        {
            RibbonSplitButton button = (RibbonSplitButton)Find(control);
            button.Checked = pressed;
            button.OnClick();
        }

        public bool GetPressed(IRibbonControl control) => ((RibbonSplitButton)Find(control)).Checked;

        public string GetLabel(IRibbonControl control) => Find(control).Label;

        public bool GetVisible(IRibbonControl control) => Find(control).Visible;

        public bool GetEnabled(IRibbonControl control) => Find(control).Enabled;

        public string GetScreentip(IRibbonControl control) => Find(control).ScreenTip;

        public string GetSupertip(IRibbonControl control) => Find(control).SuperTip;
    }
}
