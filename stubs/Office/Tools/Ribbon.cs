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

        public RibbonFactory Factory { get; }

        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public string RibbonType { get; set; }

        public object Context { get; internal set; }

        internal void OnLoad(IRibbonUI ribbonUI)
        {
            Load?.Invoke(this, new RibbonUIEventArgs(ribbonUI));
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
        public string Name { get; set; }

        public string Label { get; set; }

        public bool Visible { get; set; } = true;
    }

    public class RibbonTab : RibbonComponent
    {
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonComponent
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    /// <summary>
    /// A control of a group. Context is the window whose ribbon it was used on.
    /// </summary>
    public abstract class RibbonControl : RibbonComponent
    {
        public bool Enabled { get; set; } = true;

        public string ScreenTip { get; set; }

        public string SuperTip { get; set; }

        public object Context => Ribbon?.Context;

        internal RibbonBase Ribbon { get; set; }
    }

    public class RibbonButton : RibbonControl
    {
        public event RibbonControlEventHandler Click;

        internal void OnClick()
        {
            Click?.Invoke(this, new RibbonControlEventArgs(this));
        }
    }

    /// <summary>
    /// The generated collection of an add-in's ribbons (Globals.Ribbons), or of those of one window.
    /// </summary>
    public abstract class RibbonCollectionBase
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
        private readonly HashSet<RibbonBase> m_loaded = new HashSet<RibbonBase>();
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
                            RibbonButton button = group.Items[nItem] as RibbonButton;
                            if (button == null)
                            {
                                continue;
                            }
                            string sId = Id(nRibbon, nTab, nGroup, nItem);
                            button.Ribbon = ribbon;
                            m_controls[sId] = button;
                            xGroup.Add(new XElement(msc_ns + "button", new XAttribute("id", sId),
                                new XAttribute("getLabel", nameof(GetLabel)), new XAttribute("getVisible", nameof(GetVisible)),
                                new XAttribute("getEnabled", nameof(GetEnabled)), new XAttribute("getScreentip", nameof(GetScreentip)),
                                new XAttribute("getSupertip", nameof(GetSupertip)), new XAttribute("onAction", nameof(OnAction))));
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

        private static string Id(params int[] path)
        {
            return "vsto" + string.Join("_", Array.ConvertAll(path, n => n.ToString(CultureInfo.InvariantCulture)));
        }

        public void OnLoad(IRibbonUI ribbonUI)
        {
            foreach (RibbonBase ribbon in m_ribbons)
            {
                if (m_loaded.Add(ribbon))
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
            ((RibbonButton)Find(control)).OnClick();
        }

        public string GetLabel(IRibbonControl control) => Find(control).Label;

        public bool GetVisible(IRibbonControl control) => Find(control).Visible;

        public bool GetEnabled(IRibbonControl control) => Find(control).Enabled;

        public string GetScreentip(IRibbonControl control) => Find(control).ScreenTip;

        public string GetSupertip(IRibbonControl control) => Find(control).SuperTip;
    }
}
