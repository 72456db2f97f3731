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
    /// Closing it closes the inspector, which its listeners learn; as Outlook, it first asks whether to save
    /// an appointment's changes (Yes saves them, No discards them, Cancel keeps the inspector open).
    /// </summary>
    public class InspectorForm : Form
    {
        private bool m_bClosed;
        private Outlook.OlInspectorClose m_closing = Outlook.OlInspectorClose.olDiscard;

        /// <summary>
        /// Whether closing asks to save the changes: not when Outlook exits.
        /// </summary>
        public bool AsksToSave { get; set; } = true;

        public InspectorForm(IRibbonExtensibility ribbons, Outlook.FormRegionStartup formRegions, Outlook.Inspector inspector)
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

            Outlook.MailItem mail = item as Outlook.MailItem;
            if (mail != null)
            {
                // Outlook's own commands for mail, and the add-ins' form region for the item, if one has one.
                ribbon.AddCommand("Reply", "Reply", () => mail.Respond("Reply"));
                ribbon.AddCommand("ReplyAll", "Reply All", () => mail.Respond("ReplyAll"));
                ribbon.AddCommand("Forward", "Forward", () => mail.Respond("Forward"));
                ribbon.AddCommand("ForwardAsAttachment", "Forward as Attachment", () => Console.Error.WriteLine("Outlook forwards the item as an attachment"));
                ribbon.AddCommand("Delete", "Delete", () => mail.Move(((Outlook.MAPIFolder)mail.Parent).Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderDeletedItems)));
                ribbon.AddCommand("Save", "Save", mail.Save);
                ribbon.AddCommand("SendItem", "Send", () => Console.Error.WriteLine("Outlook sends the item"));
                if (formRegions != null)
                {
                    Outlook.FormRegion region = new Outlook.FormRegion(inspector, mail.Sent ? Outlook.OlFormRegionMode.olFormRegionRead : Outlook.OlFormRegionMode.olFormRegionCompose);
                    formRegions.BeforeFormRegionShow(region);
                    if (region.Form is Control)
                    {
                        properties.Dispose();
                        ((Control)region.Form).Dock = DockStyle.Fill;
                        Controls.Add((Control)region.Form);
                    }
                }
            }
            Outlook.AppointmentItem appointment = item as Outlook.AppointmentItem;
            if (appointment != null)
            {
                // Outlook's Save, which raises the item's Write.
                ribbon.AddCommand("Save", "Save", appointment.Save);
                FormClosing += (sender, e) =>
                {
                    if (m_bClosed || !AsksToSave || appointment.Saved)
                    {
                        return;
                    }
                    switch (MessageBox.Show(this, "Want to save your changes to \"" + appointment.Subject + "\"?", "Outlook", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
                    {
                        case DialogResult.Yes:
                            appointment.Save();
                            m_closing = Outlook.OlInspectorClose.olSave;
                            break;
                        case DialogResult.Cancel:
                            e.Cancel = true;
                            break;
                    }
                };
            }
            Controls.Add(ribbon);

            // Closing the window closes the inspector; an inspector closed (by its add-in) closes the window.
            FormClosed += (sender, e) =>
            {
                if (!m_bClosed)
                {
                    m_bClosed = true;
                    inspector.Close(m_closing);
                }
            };
            ((Outlook.InspectorEvents_10_Event)inspector).Close += () =>
            {
                if (!m_bClosed)
                {
                    m_bClosed = true;
                    BeginInvoke(new MethodInvoker(Close));
                }
            };
            Activated += (sender, e) => inspector.Activate();
        }

        /// <summary>
        /// The ribbon id of an item's inspector: Microsoft.Outlook.Mail.Read for mail, else
        /// Microsoft.Outlook. and the item's kind.
        /// </summary>
        public static string RibbonIdOf(object item)
        {
            string sKind = ExplorerForm.KindOf(item);
            if (sKind == "Mail")
            {
                return "Microsoft.Outlook.Mail." + (((Outlook.MailItem)item).Sent ? "Read" : "Compose");
            }
            return "Microsoft.Outlook." + sKind;
        }
    }
}
