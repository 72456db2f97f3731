/*
 * Supplies ribbon markup for Outlook's mail read and compose windows and answers the callbacks
 * that markup names: visibility, enabled and pressed state, labels, supertips and clicks.
 * Ribbon_Load must run first, because it stores the IRibbonUI that Invalidate uses to make Office
 * query every callback again. State decisions come from Utils.InspectRibbon, the login state of
 * the shared CAS client and the inspector's voice-mail form region. Built-in Outlook commands are
 * intercepted only for items of the voice-mail message class, where the add-in does forward as
 * attachment, send and delete itself.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using EvroTro.PCM.Utils;

namespace CyleVia
{
    /// <summary>
    /// Must be COM-visible because Office calls GetCustomUI and every callback named in the XML
    /// markup through COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Ribbon : Office.IRibbonExtensibility
    {
        /// <summary>
        /// Null until Office calls Ribbon_Load.
        /// </summary>
        private Office.IRibbonUI _ribbon;

      public Ribbon() { }

        #region Private

        /// <summary>
        /// Trigger ribbon revalidation
        /// </summary>
        public void Invalidate()
        {
            // Before Ribbon_Load has run there is nothing to invalidate, so the call is ignored.
            if (_ribbon != null)
            {
                _ribbon.Invalidate();
            }
        }

        #endregion

        #region IRibbonExtensibility Members

        public string GetCustomUI(string ribbonID)
        {
            switch (ribbonID)
            {
                case "Microsoft.Outlook.Mail.Read":
                    // Major version 14 or above gets the alternate markup; for example, version 12
                    // with the read ribbon loads RibbonRead.xml.
                    return (Globals.ThisAddIn.OutlookMajorVersion >= 14)
                        ? GetResourceText("CyleVia.RibbonRead2010.xml")
                        : GetResourceText("CyleVia.RibbonRead.xml");

                    case "Microsoft.Outlook.Mail.Compose":
                    return (Globals.ThisAddIn.OutlookMajorVersion >= 14)
                        ? GetResourceText("CyleVia.RibbonCompose2010.xml")
                        : GetResourceText("CyleVia.RibbonCompose.xml");
            }

            // Any other ribbon ID gets no custom markup.
            return string.Empty;
        }

        #endregion

        #region Ribbon Callbacks

        public void Ribbon_Load(Office.IRibbonUI ribbonUI)
        {
            _ribbon = ribbonUI;
        }

        #region Actions

        /// <summary>
        /// Only EditSubject and CallSender are plain buttons; toggles go through
        /// OnToggleButtonClick and built-in commands through OnMsoButtonClick.
        /// </summary>
        public void OnButtonClick(Office.IRibbonControl control)
        {
            switch (control.Id)
            {
                case "EditSubject":
                    CyleVia.Utils.EditSubject(control);
                    break;
                case "CallSender":
                    CyleVia.Utils.CallSender(control);
                    break;
            }
        }

        #endregion

        public bool OnGetVisible(Office.IRibbonControl control)
        {
            bool isError; // True = no inspector or no mail item
            bool isVoiceMail; // True = the item is a voice mail
            VoiceMessage vm; // The deserialized message
            Utils.InspectRibbon(control, out isError, out isVoiceMail, out vm);

            switch (control.Id)
            {
                // The tab shows only when isError is false and isVoiceMail is true; isError true always
                // hides it.
                case "TabSTVoiceMail":
                    // Show this tab only for VMs
                    return (isError? false: isVoiceMail);

                // All other controls hide only in the one case where the tab shows: isError false and
                // isVoiceMail true.
                default:
                    return (isError || !isVoiceMail);
            }
        }

        public bool OnGetEnabled(Office.IRibbonControl control)
        {
            // Read on every callback, so a change in login state takes effect only after the next
            // Invalidate.
            bool loggedIn = (EvroTro.CAS.Connection.CASSharedClient.Instance.LoggedIn);

            bool isError;     // True = no inspector or no mail item
            bool isVoiceMail;// True = the item is a voice mail
            VoiceMessage vm; // The deserialized message
            Utils.InspectRibbon(control, out isError, out isVoiceMail, out vm);

            // Null when the context is not an inspector or has no voice-mail form region; the
            // IncludeOriginal and Private cases allow for that.
            VMForm form = Utils.GetFormRegion(control.Context as Outlook.Inspector);

            // Remarks we are disabling play controls on compose forms since this is a receive-only messaging action

            switch (control.Id)
            {
                // Recipient className
                case "Reply":
                // When isVoiceMail is true these cases read vm, so vm must be non-null whenever
                // isVoiceMail is true; when it is false they are always enabled.
                case "ReplyAll": // ReplyAll is reply to sender only!
                    return (isVoiceMail ? loggedIn && vm.Sender.HasMailbox : true);

                // Can only call senders with non-private numbers
                case "CallSender":
                    // Example: logged in, number present and not private gives true; an empty
                    // CanonicalNumber gives false even when logged in.
                    return (isVoiceMail ?
                        (!loggedIn || string.IsNullOrEmpty(vm.Sender.CanonicalNumber) ? false : !vm.Sender.NumberPrivate) : true);
                // Enabled unless the message already sits in the Deleted voice-mail folder.
                case "Delete":
                    // Disable for saved VM that are in Deleted folder only
                    return (isVoiceMail ? loggedIn && (vm.Folder != VoiceMailFolder.Deleted) : true);

                // Flags
                case "Urgent":
                case "EditSubject":
                case "ReturnReceipt":
                    return (isVoiceMail ? loggedIn : true);
                    
                // Voice Message mode only
                case "IncludeOriginal":
                    // Not logged in with isVoiceMail true gives false; otherwise an original message
                    // is required and the compose mode must not be Forward. In Forward mode
                    // OnGetPressed reports this toggle as pressed, so it shows locked on.
                    return (!isVoiceMail || loggedIn? (form != null && form.OriginalVM != null && form.ComposeMode != VMForm.Mode.Forward): false);
                case "Private":
                    // With no form or no original message the toggle is enabled; once the original
                    // is private it is disabled, and OnGetPressed shows it pressed, so privacy
                    // cannot be removed.
                    return (!isVoiceMail || loggedIn? (form == null || form.OriginalVM == null? true: !form.OriginalVM.IsPrivate): false);

                // Forwarding with private
                case "Forward":
                case "ForwardAsAttachment":
                    // Private messages cannot be forwarded in either form while isVoiceMail is true.
                    return isVoiceMail ? (loggedIn && !vm.IsPrivate) : true;

                // Always disabled on every item.
                case "ReplyWithInstantMessage":
                case "ReplyAllWithInstantMessage":
                    return false;

                // Other controls follow visibility: enabled for voice messages or when isVoiceMail
                // is false.
                default:
                    return (isError ? true : !isVoiceMail);
            }
        }

        public bool OnGetPressed(Office.IRibbonControl control)
        {
            VMForm form = Utils.GetFormRegion(control.Context as Outlook.Inspector);
            // Without a form region every toggle reads as unpressed.
            if (form == null) return false;

            switch (control.Id)
            {
                case "Urgent":
                    return (form.OriginalVM != null && form.OriginalVM.IsUrgent);
                case "Private":
                    return (form.OriginalVM == null? false: form.OriginalVM.IsPrivate);

                // Pressed state is taken from the mode the form was opened in, not from a stored
                // flag.
                case "IncludeOriginal":
                    return (form.ComposeMode == VMForm.Mode.Forward);
            }

            return false;
        }

        /// <summary>
        /// Unknown control IDs get an empty label; the same holds for OnGetSupertip.
        /// </summary>
        public string OnGetLabel(Office.IRibbonControl control)
        {
            switch (control.Id)
            {
                case "TabSTVoiceMail":
                    return Properties.LocalizableStrings.LabelTab;
                case "GroupSTActions":
                    return Properties.LocalizableStrings.LabelGroupActions;
                case "GroupSTFlags":
                    return Properties.LocalizableStrings.LabelGroupFlags;

                case "EditSubject":
                    return Properties.LocalizableStrings.LabelEditSubject;
                case "IncludeOriginal":
                    return Properties.LocalizableStrings.LabelIncludeOriginal;
                case "Urgent":
                    return Properties.LocalizableStrings.LabelUrgent;
                case "Private":
                    return Properties.LocalizableStrings.LabelPrivate;
                case "ReturnReceipt":
                    return Properties.LocalizableStrings.LabelReturnReceipt;
                case "CallSender":
                    return Properties.LocalizableStrings.LabelCallSender;
            }
            return string.Empty;
        }

        public string OnGetSupertip(Office.IRibbonControl control)
        {
            switch (control.Id)
            {
                case "EditSubject":
                    return Properties.LocalizableStrings.SupertipEditSubject; 
                case "IncludeOriginal":
                    return Properties.LocalizableStrings.SupertipIncludeOriginal;
                case "Urgent":
                    return Properties.LocalizableStrings.SupertipUrgent;
                case "Private":
                    return Properties.LocalizableStrings.SupertipPrivate;
                case "ReturnReceipt":
                    return Properties.LocalizableStrings.SupertipReturnReceipt;
                case "CallSender":
                    return Properties.LocalizableStrings.SupertipCallSender;
            }
            return string.Empty;
        }

        public void OnToggleButtonClick(Microsoft.Office.Core.IRibbonControl control, bool pressed)
        {
            VMForm form = Utils.GetFormRegion(control.Context as Outlook.Inspector);
            // Logged and ignored rather than thrown, since Office calls this from a button click.
            if (form == null)
            {
                Utils.Log("VoiceMail form not found on this item!");
                return;
            }

            // The pressed state is copied onto the form, which keeps it for the message being
            // composed; other IDs are ignored.
            switch (control.Id)
            {
                case "IncludeOriginal":
                    form.IncludeOriginal = pressed;
                    break;
                case "Urgent":
                    form.Urgent = pressed;
                    break;
                case "Private":
                    form.Private = pressed;
                    break;
                case "ReturnReceipt":
                    form.ReturnReceipt = pressed;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Translate native OL button clicks
        /// </summary>
        /// <param name="control"></param>
        /// <param name="Cancel"></param>
        public void OnMsoButtonClick(Office.IRibbonControl control, ref bool Cancel)
        {
            // Cleared first so Outlook runs its built-in command unless a case below handles the
            // click itself.
            Cancel = false;

            // Only intercept msgClass for VMs!
            Outlook.Inspector inspector = control.Context as Outlook.Inspector;
            if (inspector == null) return;

            Outlook.MailItem item = inspector.CurrentItem as Outlook.MailItem;
            if (item == null) return;
            
            // The message class is matched exactly, including case; every other item keeps
            // Outlook's normal behaviour.
            if (item.MessageClass != "IPM.Note.EvroTroVoicemail") return;

            Utils.Log("Ribbon.OnMsoButtonClick: selected button=" + control.Id);

            switch (control.Id)
            {
                // also fires on InspectorWrapper.Item_Reply etc. for replies!
                case "ForwardAsAttachment":
                    // Cancel stops Outlook's own forward as attachment after the add-in has
                    // created its version.
                    Globals.ThisAddIn.ForwardAsAttachment(item);
                    Cancel = true;
                    break;

                case "SendItem":
                    VMForm form = Utils.GetFormRegion(control.Context as Outlook.Inspector);
                    if (form == null)
                    {
                        Utils.Log("VoiceMail form not found on this item!");
                        // Returning here leaves Cancel false, so Outlook carries out its own send.
                        return;
                    }

                    // Calls the form's send handler directly with no sender or event arguments,
                    // then cancels Outlook's send.
                    form.Send_Click(null, null);
                    Cancel = true;
                    break;

                case "Delete":
                    // Move to deleted
                    Outlook.Folder parent = item.Parent as Outlook.Folder;
                    // The item's parent folder is passed along with it to the voice-mail move
                    // instead of Outlook's delete.
                    Utils.MoveMessage(parent, item, VoiceMailFolder.Deleted);
                    Cancel = true;
                    // Cancel is set before closing; closing with discard drops any unsaved edits
                    // to the moved item.
                    item.Close(Outlook.OlInspectorClose.olDiscard);
                    break;
            }
        }

       
        #region Helpers

        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();

            for (int i = 0; i < resourceNames.Length; ++i)
            {
                // Manifest resource names are compared without regard to case, so the casing of
                // the requested name does not matter.
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            // Returned when no embedded resource matches; GetCustomUI then hands this null to
            // Office.
            return null;
        }

        #endregion
    }
}
