using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AddInHost
{
    /// <summary>
    /// An add-in's explorer: the add-in's ribbon buttons for the explorer, the session's default folders
    /// with their subfolders, and the items of the chosen folder; Open (or a double click) opens the item's
    /// inspector, through the application's inspectors as Outlook does.
    /// </summary>
    public class ExplorerForm : Form
    {
        private readonly AddInSite m_site;
        private readonly ExitRequest m_exit;
        private readonly TreeView m_folders = new TreeView();
        private readonly ListView m_items = new ListView();
        private readonly List<InspectorForm> m_inspectors = new List<InspectorForm>();
        private bool m_bShuttingDown;

        public ExplorerForm(AddInSite site, string sTitle, ExitRequest exit)
        {
            m_site = site;
            m_exit = exit;
            Text = "Outlook - " + sTitle;
            ClientSize = new Size(640, 400);

            m_folders.Name = "m_folders";
            m_folders.Dock = DockStyle.Left;
            m_folders.Width = 200;
            m_folders.HideSelection = false;
            m_folders.AfterSelect += (sender, e) => ShowItems((Outlook.MAPIFolder)e.Node.Tag);

            m_items.Name = "m_items";
            m_items.Dock = DockStyle.Fill;
            m_items.View = View.Details;
            m_items.FullRowSelect = true;
            m_items.MultiSelect = false;
            m_items.Columns.Add("Item", 260);
            m_items.Columns.Add("Kind", 120);
            m_items.DoubleClick += (sender, e) => OpenSelected();

            Button open = new Button();
            open.Name = "m_buttonOpen";
            open.Text = "Open";
            open.Dock = DockStyle.Bottom;
            open.Click += (sender, e) => OpenSelected();

            RibbonPanel ribbon = new RibbonPanel(site.Ribbons, "Microsoft.Outlook.Explorer", site.Application.ActiveExplorer());
            ribbon.Dock = DockStyle.Top;

            Controls.Add(m_items);
            Controls.Add(open);
            Controls.Add(m_folders);
            Controls.Add(ribbon);

            HashSet<string> known = new HashSet<string>();
            foreach (Outlook.OlDefaultFolders kind in Enum.GetValues(typeof(Outlook.OlDefaultFolders)))
            {
                Outlook.MAPIFolder folder;
                try
                {
                    folder = site.Application.Session.GetDefaultFolder(kind);
                }
                catch (Exception)
                {
                    continue;
                }
                if (known.Add(folder.EntryID))
                {
                    m_folders.Nodes.Add(FolderNode(folder));
                }
            }
        }

        private static TreeNode FolderNode(Outlook.MAPIFolder folder)
        {
            TreeNode node = new TreeNode(folder.Name);
            node.Tag = folder;
            foreach (Outlook.MAPIFolder subfolder in folder.Folders)
            {
                node.Nodes.Add(FolderNode(subfolder));
            }
            return node;
        }

        private void ShowItems(Outlook.MAPIFolder folder)
        {
            m_items.Items.Clear();
            foreach (object item in folder.Items)
            {
                ListViewItem row = new ListViewItem(new[] { Describe(item), KindOf(item) });
                row.Tag = item;
                m_items.Items.Add(row);
            }
        }

        private void OpenSelected()
        {
            if (m_items.SelectedItems.Count == 1)
            {
                m_site.Application.Inspectors.Add(m_items.SelectedItems[0].Tag).Display();
            }
        }

        /// <summary>
        /// Shows an inspector the add-in or the explorer displays.
        /// </summary>
        public void ShowInspector(Outlook.Inspector inspector)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => ShowInspector(inspector)));
                return;
            }
            InspectorForm form = new InspectorForm(m_site.Ribbons, m_site.FormRegions, inspector);
            form.FormClosed += (sender, e) => m_inspectors.Remove(form);
            m_inspectors.Add(form);
            form.Show();
        }

        /// <summary>
        /// Closes the inspectors as Outlook exits: what they didn't save is lost.
        /// </summary>
        public void CloseInspectors()
        {
            foreach (InspectorForm form in m_inspectors.ToArray())
            {
                form.AsksToSave = false;
                form.Close();
            }
        }

        public void CloseForShutdown()
        {
            m_bShuttingDown = true;
            Close();
        }

        /// <summary>
        /// Showing the explorer leaves the focus where it is, with a dialog an add-in opened at its startup
        /// (a login form). Under Mono, Windows Forms keeps one caret for all the UI threads of a domain: had the
        /// dialog's thread freed it on losing the focus while this thread drew the explorer, this one would draw
        /// with the freed caret and bring the process down.
        /// </summary>
        protected override bool ShowWithoutActivation => true;

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!m_bShuttingDown)
            {
                // Closing the explorer ends Outlook, which shuts all the add-ins down.
                e.Cancel = true;
                m_exit.Request();
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// An item's subject or name, else its EntryID.
        /// </summary>
        public static string Describe(object item)
        {
            string sName = (Property(item, "FirstName") + " " + Property(item, "LastName")).Trim();
            foreach (string sText in new[] { Property(item, "Subject"), sName, Property(item, "CompanyName"), Property(item, "EntryID") })
            {
                if (!string.IsNullOrEmpty(sText))
                {
                    return sText;
                }
            }
            return item.ToString();
        }

        /// <summary>
        /// The kind of an item: its type's name without "Item" (Contact, Appointment, Mail, ...).
        /// </summary>
        public static string KindOf(object item)
        {
            string sType = item.GetType().Name;
            return sType.EndsWith("Item") ? sType.Substring(0, sType.Length - 4) : sType;
        }

        private static string Property(object item, string sName)
        {
            PropertyInfo property = item.GetType().GetProperty(sName);
            return property == null || property.GetIndexParameters().Length > 0 ? null : Convert.ToString(property.GetValue(item));
        }
    }
}
