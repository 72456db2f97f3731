// Example of the PCM controls library (007): signs in to the CAS server as the PCM library's example
// does, hosts the control named on its command line in a form, and prints what the control reports.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using EvroTro.CAS.Connection;
using EvroTro.PCM.Controls;
using EvroTro.PCM.Utils;
using EvroTro.Tracing;
using EvroTro.UI;
using Microsoft.Win32;

namespace PCMControlsExample
{
    public static class Program
    {
        /// <summary>
        /// The controls: each takes the arguments after its name, shows its form and prints what happens.
        /// </summary>
        public static readonly Dictionary<string, Action<string[]>> Controls = new Dictionary<string, Action<string[]>>
        {
            { "quickdialer", args => Application.Run(CreateQuickDialerForm()) },
            { "mailbox", args => Application.Run(CreateMailboxForm()) },
            { "audio", args => Application.Run(CreateAudioForm(args.Length > 0 ? args[0] : null, args.Length > 1 ? args[1] : null)) },
            { "greeting", args => ShowDialog(CreateGreetingRecorder(args.Length > 0 ? args[0] : "ChModeStandard")) },
            { "prompt", args => ShowDialog(CreatePromptRecorder(args.Length > 0 ? uint.Parse(args[0]) : 1)) },
            { "chooser", args =>
                {
                    using (QuickDialerChooserForm chooser = CreateChooser(args.Length > 0 ? args[0] : "a"))
                    {
                        Console.WriteLine(chooser.ShowDialog());
                        Console.WriteLine("picked: " + Describe(chooser.SelectedContactItem));
                    }
                }
            },
            { "import-conflict", args =>
                {
                    using (ImportConflictDialog dialog = CreateImportConflict(args.Length > 0 ? args[0] : "Carol Clark", args.Length > 1 && args[1] == "noinfo"))
                    {
                        Console.WriteLine(dialog.ShowDialog());
                        Console.WriteLine("choice: {0}, all: {1}", dialog.ImportChoice, dialog.ApplyToAll);
                    }
                }
            },
            { "import-message", args => ShowDialog(CreateImportMessage(args.Length > 0 ? args[0] : "3 contacts have no name or number.")) },
            { "toolbar", args =>
                {
                    Application.Run(CreateToolbarForm(args.Length > 0 ? args[0] : "ExampleToolbar"));
                    Console.Write(ReadLayout(args.Length > 0 ? args[0] : "ExampleToolbar"));
                }
            },
            { "search", args => Application.Run(CreateSearchForm()) },
        };

        /// <summary>
        /// PCMControlsExample.exe server user password control [arguments]
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 4 || !Controls.ContainsKey(args[3]))
            {
                Console.WriteLine("usage: PCMControlsExample.exe server user password control [arguments]");
                Console.WriteLine("controls: " + string.Join(", ", Controls.Keys.OrderBy(k => k)));
                return 1;
            }

            ShoreTrace.StartLogging("PCMControlsExample");
            CASClient client = PCMUtilsExample.Program.SignIn(args[0], args[1], args[2]);
            if (client == null)
            {
                Console.WriteLine("login failed");
                return 2;
            }
            try
            {
                Controls[args[3]](args.Skip(4).ToArray());
                return 0;
            }
            finally
            {
                client.LogoutAndDisconnectSync();
                ShoreTrace.StopLogging();
            }
        }

        private static void ShowDialog(Form dialog)
        {
            using (dialog)
            {
                Console.WriteLine(dialog.ShowDialog());
            }
        }

        private static Form HostForm(string sTitle, int nWidth, int nHeight)
        {
            Form form = new Form();
            form.Text = sTitle;
            form.ClientSize = new System.Drawing.Size(nWidth, nHeight);
            form.StartPosition = FormStartPosition.CenterScreen;
            return form;
        }

        public static string Describe(ContactItem ci)
        {
            return ci == null ? "none" : ci.Name + " " + ci.ExtensionOrPDLNumber;
        }

        /// <summary>
        /// quickdialer: a quick dialer with redial. Typing part of a name shows the matching contacts, Enter
        /// or a click picks one; the drop-down button shows the redial list. Prints each action it reports.
        /// </summary>
        public static Form CreateQuickDialerForm()
        {
            Form form = HostForm("Quick dialer", 400, 60);
            QuickDialerWithRedial dialer = new QuickDialerWithRedial();
            dialer.Name = "quickDialer";
            dialer.Location = new System.Drawing.Point(10, 20);
            dialer.Width = 380;
            dialer.QuickDialerActionEvent += (sender, e) =>
                Console.WriteLine("action: {0} {1}", e.Action, e.ContactPoint == null ? "" : e.ContactPoint.Address);
            dialer.QuickDialerContactActionEvent += (sender, e) =>
                Console.WriteLine("contact: {0} {1} {2}", e.ContactItem.Name, e.Action, e.ContactPoint == null ? "" : e.ContactPoint.Address);
            form.Controls.Add(dialer);
            return form;
        }

        /// <summary>
        /// mailbox: a mailbox chooser and a Check button that resolves what was typed and prints each
        /// recipient's mailboxes, or that the names could not all be resolved.
        /// </summary>
        public static Form CreateMailboxForm()
        {
            Form form = HostForm("Send to", 400, 90);
            QuickDialerMailboxChooser chooser = new QuickDialerMailboxChooser();
            chooser.Name = "mailboxChooser";
            chooser.Location = new System.Drawing.Point(10, 10);
            chooser.Size = new System.Drawing.Size(380, 24);
            chooser.QuickDialerFilter = QuickDialerFilter.Extensions;
            chooser.UseMatchWindow = true;
            Button check = new Button();
            check.Name = "check";
            check.Text = "Check";
            check.Location = new System.Drawing.Point(10, 50);
            check.Click += (sender, e) => Console.Write(CheckRecipients(chooser));
            form.Controls.Add(chooser);
            form.Controls.Add(check);
            return form;
        }

        /// <summary>
        /// Resolves what was typed in the chooser, and gives each recipient with its mailbox, one per line; a
        /// name the directory does not know (the chooser keeps it as typed) is rejected.
        /// </summary>
        public static string CheckRecipients(QuickDialerMailboxChooser chooser)
        {
            if (!chooser.ValidateContacts(null))
                return "not resolved\n";
            string sOut = string.Empty;
            foreach (QuickDialerMailboxChooser.ResolvedContact rc in chooser.GetResolvedContactsList())
            {
                bool bKnown = rc.OriginalContactItem == null || rc.OriginalContactItem.ContactSource != ContactSource.None;
                sOut += bKnown ? string.Format("{0}: {1}\n", rc.DisplayName, rc.ContactNumber) : string.Format("{0}: rejected\n", rc.DisplayName);
            }
            return sOut;
        }

        /// <summary>
        /// audio [mailbox message]: the audio control with the message loaded (the user's newest one by default);
        /// its buttons play, pause, stop and record, over the phone or the PC as its path button says.
        /// </summary>
        public static Form CreateAudioForm(string sMailbox, string sMsgId)
        {
            Form form = HostForm("Audio", 420, 60);
            AudioControl audio = new AudioControl();
            audio.Name = "audioControl";
            audio.Dock = DockStyle.Fill;
            form.Controls.Add(audio);
            VoiceMessage message = null;
            form.Load += (sender, e) =>
            {
                message = FindMessage(sMailbox, sMsgId);
                Console.WriteLine("message: " + (message == null ? "none" : message.Guid));
                if (message != null)
                    audio.InitializeVoiceMailPlayer(message);
            };
            // The host's part when the user chooses another path, as 016's voice mail form does it: the message it
            // plays is loaded again for that path (without one, the control records a new message).
            audio.AudioPathClick += (sender, e) =>
            {
                if (message != null)
                    audio.LoadMessage(message);
                else
                    audio.InitializeMessageRecorder(UserConfig.Instance.UserDN, null);
            };
            form.FormClosing += (sender, e) => audio.DialogClosing();
            return form;
        }

        public static VoiceMessage FindMessage(string sMailbox, string sMsgId)
        {
            string sOwn = sMailbox ?? UserConfig.Instance.UserDN;
            return VoiceMailStorage.Instance.Items.OfType<VoiceMessage>()
                .Where(m => m.MailboxID == sOwn && (sMsgId == null || m.Guid == sMsgId))
                .OrderByDescending(m => m.Received).FirstOrDefault();
        }

        /// <summary>greeting [kind]: the greeting recorder; OK saves the recording as the greeting.</summary>
        public static GreetingRecorderForm CreateGreetingRecorder(string sKind)
        {
            return new GreetingRecorderForm((GreetingKind)Enum.Parse(typeof(GreetingKind), sKind));
        }

        /// <summary>prompt [list number]: the list-prompt recorder; OK saves the recording as the list's prompt.</summary>
        public static PDLRecorderForm CreatePromptRecorder(uint nList)
        {
            return new PDLRecorderForm(new PersonalDLItem("List " + nList, 0, nList));
        }

        /// <summary>chooser [name]: the contacts whose name matches, to pick one from.</summary>
        public static QuickDialerChooserForm CreateChooser(string sToken)
        {
            QuickDialerChooserForm chooser = new QuickDialerChooserForm();
            chooser.SetChoices(FindContacts(sToken), sToken);
            return chooser;
        }

        /// <summary>The contacts a name search finds.</summary>
        public static List<ContactItem> FindContacts(string sToken)
        {
            List<ContactItem> found = new List<ContactItem>();
            System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false);
            EvroTro.PCM.Contacts.ContactSearch.Instance.LookupByNameUsingFilter(sToken, QuickDialerFilter.Default, results =>
            {
                foreach (EvroTro.PCM.Contacts.ContactSearchResult result in results)
                    found.AddRange(result.ContactsById.Values.Where(ci => !string.IsNullOrEmpty(ci.Name)));
                done.Set();
            }, null, 0);
            done.WaitOne(20000);
            return found;
        }

        /// <summary>import-conflict [name [noinfo]]: how to merge an imported contact that exists already.</summary>
        public static ImportConflictDialog CreateImportConflict(string sName, bool bNoInfo)
        {
            ImportConflictDialog dialog = new ImportConflictDialog(bNoInfo);
            dialog.SetContactName(sName);
            return dialog;
        }

        /// <summary>import-message [text]: continue or cancel an import.</summary>
        public static ImportContactMessageBox CreateImportMessage(string sText)
        {
            ImportContactMessageBox box = new ImportContactMessageBox();
            box.SetText(sText);
            return box;
        }

        /// <summary>
        /// toolbar [name]: a form with a call toolbar whose Customize button opens the bar configurator;
        /// the layout chosen is kept in the registry under the name, and printed when the form closes.
        /// </summary>
        public static Form CreateToolbarForm(string sName)
        {
            Form form = HostForm("Toolbar", 420, 120);
            BarManager manager = new BarManager();
            CustomBar bar = new CustomBar();
            bar.Text = sName;
            foreach (string sCaption in new[] { "Call", "Hold", "Transfer", "Conference" })
            {
                BarButtonItem item = new BarButtonItem();
                item.Name = "bbi" + sCaption;
                item.Caption = sCaption;
                item.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                item.ItemClick += (sender, e) => Console.WriteLine("clicked: " + e.Item.Caption);
                manager.Items.Add(item);
                bar.AddItem(item);
            }
            manager.Bars.Add(bar);
            manager.Form = form;
            BarConfigurator.Attach(bar, sName);
            form.Tag = bar;
            form.FormClosed += (sender, e) => manager.Dispose();
            return form;
        }

        /// <summary>The toolbar's layout as kept in the registry: each button's place, visibility and style.</summary>
        public static string ReadLayout(string sName)
        {
            string sOut = string.Empty;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryData.getLayoutRegistryLocation(sName)))
            {
                if (key == null)
                    return "no layout\n";
                foreach (string sItem in key.GetSubKeyNames().OrderBy(s => (int)key.OpenSubKey(s).GetValue("Position", -1)))
                {
                    using (RegistryKey item = key.OpenSubKey(sItem))
                    {
                        sOut += string.Format("{0} {1} visible={2} style={3}\n", item.GetValue("Position"), sItem, item.GetValue("Visible"),
                            (BarItemPaintStyle)(int)item.GetValue("PaintStyle"));
                    }
                }
            }
            return sOut;
        }

        /// <summary>search: a search panel; prints each search the text typed in it raises.</summary>
        public static Form CreateSearchForm()
        {
            Form form = HostForm("Search", 240, 40);
            SearchPanel panel = new SearchPanel();
            panel.Name = "searchPanel";
            panel.Location = new System.Drawing.Point(10, 8);
            panel.Prompt = "Search";
            panel.TextChanged += (sender, e) => Console.WriteLine("search: " + panel.Text);
            form.Controls.Add(panel);
            return form;
        }
    }
}
