// Stand-in for the VSTO runtime (see AddInBase.cs): ribbons made with the ribbon designer. The runtime
// gives them to the host as customUI XML (RibbonManager), whose callbacks raise the controls' events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Ol = Microsoft.Office.Interop.Outlook;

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
    /// ribbon ids). Each window of its kinds has a ribbon of its own, made (Load) when the window first
    /// shows it: Context is that window. Close is raised when an inspector of a ribbon closes.
    /// </summary>
    public class RibbonBase : Component, IRibbonExtension
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public event RibbonUIEventHandler Load;

        public event EventHandler Close;

        public RibbonFactory Factory { get; }

        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public string RibbonType { get; set; }

        public object Context { get; internal set; }

        // What shows the add-in's ribbons: the host's IRibbonUI of each customUI it loaded.
        internal List<IRibbonUI> RibbonUIs { get; set; } = new List<IRibbonUI>();

        internal void OnLoad(object context, IRibbonUI ribbonUI)
        {
            Context = context;
            Load?.Invoke(this, new RibbonUIEventArgs(ribbonUI));
        }

        internal void OnClose()
        {
            Close?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The host asks again for the controls of every window: each window's callbacks reach its own ribbon.
        /// </summary>
        internal void Invalidate()
        {
            foreach (IRibbonUI window in RibbonUIs.ToArray())
            {
                try
                {
                    window.Invalidate();
                }
                catch (InvalidOperationException)
                {
                    // The window has closed.
                    RibbonUIs.Remove(window);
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

        // The window whose ribbons these are; null for all the add-in's ribbons.
        private object m_window;

        protected RibbonCollectionBase()
        {
        }

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            m_factory = factory;
        }

        private List<RibbonBase> RibbonsOf(object window)
        {
            return m_factory == null ? new List<RibbonBase>() : m_factory.Ribbons.FindAll(ribbon => window == null || ribbon.Context == window);
        }

        protected T GetRibbon<T>() where T : RibbonBase
        {
            return (T)RibbonsOf(m_window).Find(ribbon => ribbon is T);
        }

        protected IRibbonExtension GetRibbon(Type customRibbonType)
        {
            return RibbonsOf(m_window).Find(ribbon => customRibbonType.IsInstanceOfType(ribbon));
        }

        protected IList<IRibbonExtension> GetRibbonContextCollection(object contextWindow, Type customRibbonType)
        {
            return RibbonsOf(contextWindow).FindAll(ribbon => customRibbonType.IsInstanceOfType(ribbon)).ConvertAll(ribbon => (IRibbonExtension)ribbon);
        }

        public IEnumerator<IRibbonExtension> GetEnumerator()
        {
            return RibbonsOf(m_window).ConvertAll(ribbon => (IRibbonExtension)ribbon).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The ribbons of a window.
        /// </summary>
        protected T GetRibbonContextCollection<T>(object contextWindow) where T : RibbonCollectionBase
        {
            ConstructorInfo withFactory = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(RibbonFactory) }, null);
            T collection = withFactory != null ? (T)withFactory.Invoke(new object[] { m_factory }) : (T)Activator.CreateInstance(typeof(T), true);
            collection.m_factory = m_factory;
            collection.m_window = contextWindow;
            return collection;
        }
    }

    /// <summary>
    /// The designer's ribbons as customUI XML for the host: a tab, group and button of XML for each of
    /// theirs, the buttons with callbacks (OnAction, GetLabel, GetVisible, GetEnabled, GetScreentip,
    /// GetSupertip) that find the control by its id in the ribbon of the callback's window (its context),
    /// and OnLoad. A window's ribbon is made as the window first calls back: the add-in's own ribbon for the
    /// first window, a new one of its class for each other; when an inspector closes, its ribbons' Close is
    /// raised and they leave the add-in's ribbons (a late callback of the closed window still finds them).
    /// </summary>
    internal sealed class RibbonManager : IRibbonExtensibility
    {
        private static readonly XNamespace msc_ns = "http://schemas.microsoft.com/office/2009/07/customui";

        private readonly List<RibbonBase> m_ribbons = new List<RibbonBase>();
        private readonly List<IRibbonUI> m_ribbonUIs = new List<IRibbonUI>();

        // Each window's ribbons, by their place in m_ribbons, with their controls by id.
        private readonly Dictionary<object, Dictionary<int, Tuple<RibbonBase, Dictionary<string, RibbonControl>>>> m_windows =
            new Dictionary<object, Dictionary<int, Tuple<RibbonBase, Dictionary<string, RibbonControl>>>>();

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
                if (Array.IndexOf(Array.ConvertAll((ribbon.RibbonType ?? string.Empty).Split(','), s => s.Trim()), RibbonID) >= 0)
                {
                    tabs.Add(Tabs(ribbon, nRibbon, new Dictionary<string, RibbonControl>()));
                }
            }
            if (!tabs.HasElements)
            {
                return null;
            }
            return new XElement(msc_ns + "customUI", new XAttribute("onLoad", nameof(OnLoad)), new XElement(msc_ns + "ribbon", tabs)).ToString();
        }

        /// <summary>
        /// The XML of a ribbon's tabs; notes their controls by id.
        /// </summary>
        private List<XElement> Tabs(RibbonBase ribbon, int nRibbon, Dictionary<string, RibbonControl> controls)
        {
            List<XElement> tabs = new List<XElement>();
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
                        XElement xControl = Control(ribbon, group.Items[nItem], Id(nRibbon, nTab, nGroup, nItem), controls);
                        if (xControl != null)
                        {
                            xGroup.Add(xControl);
                        }
                    }
                    if (group.DialogLauncher != null)
                    {
                        group.DialogLauncher.Group = group;
                        xGroup.Add(new XElement(msc_ns + "dialogBoxLauncher", Control(ribbon, group.DialogLauncher, Id(nRibbon, nTab, nGroup) + "_launcher", controls)));
                    }
                    xTab.Add(xGroup);
                }
                tabs.Add(xTab);
            }
            return tabs;
        }

        /// <summary>
        /// The XML of a control of a group: a button (a toggle button for a split button that toggles), a
        /// split button's or menu's items in a menu after it, a dialog launcher as its button. Null for a
        /// control of another kind.
        /// </summary>
        private XElement Control(RibbonBase ribbon, RibbonControl control, string sId, Dictionary<string, RibbonControl> controls)
        {
            control.Ribbon = ribbon;
            controls[sId] = control;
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
                XElement xItem = Control(ribbon, items[nItem], sId + "_" + nItem.ToString(CultureInfo.InvariantCulture), controls);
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
        /// The host loaded the customUI: it is asked again whenever a ribbon changes.
        /// </summary>
        public void OnLoad(IRibbonUI ribbonUI)
        {
            m_ribbonUIs.Add(ribbonUI);
        }

        /// <summary>
        /// The control of that id on the ribbon of the control's window, made if the window has none yet.
        /// </summary>
        private RibbonControl Find(IRibbonControl control)
        {
            Dictionary<int, Tuple<RibbonBase, Dictionary<string, RibbonControl>>> window;
            if (!m_windows.TryGetValue(control.Context, out window))
            {
                m_windows[control.Context] = window = new Dictionary<int, Tuple<RibbonBase, Dictionary<string, RibbonControl>>>();
                if (control.Context is Ol.InspectorEvents_10_Event)
                {
                    ((Ol.InspectorEvents_10_Event)control.Context).Close += () => Closed(window);
                }
            }
            int nRibbon = int.Parse(control.Id.Substring(4).Split('_')[0], CultureInfo.InvariantCulture);
            Tuple<RibbonBase, Dictionary<string, RibbonControl>> made;
            if (!window.TryGetValue(nRibbon, out made))
            {
                RibbonBase ribbon = m_ribbons[nRibbon].Context == null ? m_ribbons[nRibbon] : (RibbonBase)Activator.CreateInstance(m_ribbons[nRibbon].GetType());
                ribbon.RibbonUIs = m_ribbonUIs;
                window[nRibbon] = made = Tuple.Create(ribbon, new Dictionary<string, RibbonControl>());
                Tabs(ribbon, nRibbon, made.Item2);
                ribbon.OnLoad(control.Context, m_ribbonUIs.Count > 0 ? m_ribbonUIs[m_ribbonUIs.Count - 1] : null);
            }
            return made.Item2[control.Id];
        }

        private static void Closed(Dictionary<int, Tuple<RibbonBase, Dictionary<string, RibbonControl>>> window)
        {
            foreach (Tuple<RibbonBase, Dictionary<string, RibbonControl>> made in window.Values)
            {
                made.Item1.OnClose();
                made.Item1.Factory.Ribbons.Remove(made.Item1);
            }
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
