using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AddInHost
{
    /// <summary>
    /// An inspector: the add-in's ribbon buttons for the item's kind of window, and the item's properties.
    /// Closing it closes the inspector, which its listeners learn.
    /// </summary>
    public class InspectorForm : Form
    {
        public InspectorForm(IRibbonExtensibility ribbons, Outlook.Inspector inspector)
        {
            object item = inspector.CurrentItem;
            Text = ExplorerForm.Describe(item) + " - " + ExplorerForm.KindOf(item);
            ClientSize = new Size(480, 360);

            ListView properties = new ListView();
            properties.Name = "m_properties";
            properties.Dock = DockStyle.Fill;
            properties.View = View.Details;
            properties.Columns.Add("Property", 180);
            properties.Columns.Add("Value", 280);
            foreach (PropertyInfo property in item.GetType().GetProperties())
            {
                if (property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object value;
                try
                {
                    value = property.GetValue(item);
                }
                catch (TargetInvocationException x)
                {
                    value = x.InnerException.Message;
                }
                properties.Items.Add(new ListViewItem(new[] { property.Name, Convert.ToString(value) }));
            }

            RibbonPanel ribbon = new RibbonPanel(ribbons, RibbonIdOf(item), inspector);
            ribbon.Dock = DockStyle.Top;
            Controls.Add(properties);
            Controls.Add(ribbon);

            FormClosed += (sender, e) => inspector.Close(Outlook.OlInspectorClose.olDiscard);
        }

        /// <summary>
        /// The ribbon id of an item's inspector: Microsoft.Outlook.Mail.Read for mail, else
        /// Microsoft.Outlook. and the item's kind.
        /// </summary>
        public static string RibbonIdOf(object item)
        {
            string sKind = ExplorerForm.KindOf(item);
            return "Microsoft.Outlook." + (sKind == "Mail" ? "Mail.Read" : sKind);
        }
    }
}
