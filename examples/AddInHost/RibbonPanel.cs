using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace AddInHost
{
    /// <summary>
    /// An add-in's ribbon for one window, as plain buttons: the add-in's customUI for the window's kind
    /// (ribbonID), with a label for each group and a button for each button (a toggle for each toggleButton).
    /// Labels, screentips, visibility, enabling and pressing come from the XML or its get... callbacks, which
    /// are asked again when the add-in invalidates the ribbon; pressing a button calls its onAction. The
    /// callbacks are public methods of the add-in's ribbon object, called with the control (its id, tag and
    /// the window as context), as Office calls them.
    /// </summary>
    public class RibbonPanel : FlowLayoutPanel, IRibbonUI
    {
        private class RibbonControl : IRibbonControl
        {
            public string Id { get; set; }

            public object Context { get; set; }

            public string Tag { get; set; }
        }

        private readonly object m_ribbons;
        private readonly object m_context;
        private readonly Dictionary<ButtonBase, XElement> m_buttons = new Dictionary<ButtonBase, XElement>();
        private readonly ToolTip m_tips = new ToolTip();
        private XElement m_customUI;

        public RibbonPanel(IRibbonExtensibility ribbons, string sRibbonID, object context)
        {
            m_ribbons = ribbons;
            m_context = context;
            Name = "m_ribbon";
            AutoSize = true;
            WrapContents = true;

            string sCustomUI = ribbons == null ? null : ribbons.GetCustomUI(sRibbonID);
            if (string.IsNullOrEmpty(sCustomUI))
            {
                Controls.Add(new Label { Text = "(no ribbon buttons)", AutoSize = true });
                return;
            }

            XElement customUI = m_customUI = XElement.Parse(sCustomUI);
            foreach (XElement element in customUI.Descendants())
            {
                switch (element.Name.LocalName)
                {
                    case "group":
                        Label group = new Label { Text = TextOf(element, "label") + ":", AutoSize = true };
                        group.Font = new Font(group.Font, FontStyle.Bold);
                        Controls.Add(group);
                        break;
                    case "button":
                        AddButton(new Button(), element);
                        break;
                    case "toggleButton":
                        AddButton(new CheckBox { Appearance = Appearance.Button }, element);
                        break;
                }
            }
            // As in Office, the customUI's onLoad comes before the controls' callbacks.
            if (customUI.Attribute("onLoad") != null)
            {
                Call(customUI.Attribute("onLoad").Value, this);
            }
            RefreshButtons();
        }

        /// <summary>
        /// One of Outlook's own commands (idMso), as a button: the add-in's customUI may enable it (getEnabled)
        /// and handle it (onAction, with the control and "cancel default"); unless cancelled, the command is
        /// Outlook's: builtIn.
        /// </summary>
        public void AddCommand(string sIdMso, string sLabel, Action builtIn)
        {
            XElement command = m_customUI?.Descendants().FirstOrDefault(e => e.Name.LocalName == "command" && (string)e.Attribute("idMso") == sIdMso);
            XElement element = new XElement("command", new XAttribute("id", sIdMso), new XAttribute("label", sLabel));
            if (command != null && command.Attribute("getEnabled") != null)
            {
                element.Add(command.Attribute("getEnabled"));
            }
            Button button = new Button { Name = sIdMso, AutoSize = true };
            button.Click += (sender, e) =>
            {
                object[] args = { ControlOf(element), false };
                if (command != null && command.Attribute("onAction") != null)
                {
                    Call((string)command.Attribute("onAction"), args);
                }
                if (!(bool)args[1])
                {
                    builtIn();
                }
            };
            m_buttons[button] = element;
            Controls.Add(button);
            RefreshButton(button);
        }

        private void AddButton(ButtonBase button, XElement element)
        {
            button.Name = (string)element.Attribute("id");
            button.AutoSize = true;
            button.Click += (sender, e) => Press(button, element);
            m_buttons[button] = element;
            Controls.Add(button);
        }

        private void Press(ButtonBase button, XElement element)
        {
            string sAction = (string)element.Attribute("onAction");
            if (sAction == null)
            {
                return;
            }
            if (button is CheckBox)
            {
                // The box has already changed: its state is the one the user asked for.
                Call(sAction, ControlOf(element), ((CheckBox)button).Checked);
            }
            else
            {
                Call(sAction, ControlOf(element));
            }
        }

        private IRibbonControl ControlOf(XElement element)
        {
            return new RibbonControl { Id = (string)element.Attribute("id"), Tag = (string)element.Attribute("tag"), Context = m_context };
        }

        /// <summary>
        /// The value of an attribute of the element: from its get... callback if it has one, else as written.
        /// </summary>
        private object ValueOf(XElement element, string sAttribute)
        {
            XAttribute getter = element.Attribute("get" + char.ToUpperInvariant(sAttribute[0]) + sAttribute.Substring(1));
            if (getter != null)
            {
                return Call(getter.Value, ControlOf(element));
            }
            return (string)element.Attribute(sAttribute);
        }

        private string TextOf(XElement element, string sAttribute)
        {
            return Convert.ToString(ValueOf(element, sAttribute)) ?? string.Empty;
        }

        private bool FlagOf(XElement element, string sAttribute, bool bDefault)
        {
            object value = ValueOf(element, sAttribute);
            return value == null ? bDefault : Convert.ToBoolean(value);
        }

        private object Call(string sMethod, params object[] args)
        {
            MethodInfo method = m_ribbons.GetType().GetMethod(sMethod, BindingFlags.Public | BindingFlags.Instance);
            if (method == null || method.GetParameters().Length != args.Length)
            {
                Console.Error.WriteLine("The ribbon has no callback " + sMethod + " taking " + args.Length + " arguments.");
                return null;
            }
            try
            {
                return method.Invoke(m_ribbons, args);
            }
            catch (TargetInvocationException x)
            {
                Console.Error.WriteLine("The ribbon's " + sMethod + " failed: " + x.InnerException);
                return null;
            }
        }

        #region IRibbonUI
        void IRibbonUI.Invalidate()
        {
            RefreshButtons();
        }

        private void RefreshButtons()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(RefreshButtons));
                return;
            }
            foreach (ButtonBase button in m_buttons.Keys)
            {
                RefreshButton(button);
            }
        }

        void IRibbonUI.InvalidateControl(string ControlID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => ((IRibbonUI)this).InvalidateControl(ControlID)));
                return;
            }
            foreach (ButtonBase button in m_buttons.Keys)
            {
                if (button.Name == ControlID)
                {
                    RefreshButton(button);
                }
            }
        }

        private void RefreshButton(ButtonBase button)
        {
            XElement element = m_buttons[button];
            button.Text = TextOf(element, "label");
            button.Visible = FlagOf(element, "visible", true);
            button.Enabled = FlagOf(element, "enabled", true);
            string sTip = TextOf(element, "supertip");
            m_tips.SetToolTip(button, sTip.Length > 0 ? sTip : TextOf(element, "screentip"));
            if (button is CheckBox)
            {
                ((CheckBox)button).Checked = FlagOf(element, "pressed", false);
            }
        }
        #endregion
    }
}
