/*
 * Wraps one Outlook inspector and its mail item, with handlers shaped for the inspector's Activate
 * event and the item's Forward, Reply, ReplyAll and Write events. The three response handlers
 * reopen the item through Redemption, read its stored voice message and pass it to
 * Utils.NewVoiceMail with the matching form mode. Subject edits are tracked by the SubjectChanged
 * flag and sent to the server on the next write.
 */
using System;
using System.Windows.Forms;

using Microsoft.Office.Interop.Outlook;
using EvroTro.PCM.Utils;

namespace CyleVia
{
    /// <summary>
    /// Class to wrap OL Inspector and to attach additional events
    /// </summary>
    public class InspectorWrapper
    {
        private Inspector _inspector;
        private MailItem _item;

        /// <summary>
        /// Set from outside through SubjectChanged; Item_Write clears it once the new subject is
        /// sent, so later saves do not send it again.
        /// </summary>
        private bool _subjectChanged;
        private VoiceMessage _vm;

        public InspectorWrapper(Inspector inspector)
        {
            _inspector = inspector;
            _item = inspector.CurrentItem as MailItem;
            ((InspectorEvents_10_Event)_inspector).Activate += InspectorWrapper_Activate;
            if (_item != null)
            {
                _item.Forward += Item_Forward;
                _item.Reply += Item_Reply;
                _item.ReplyAll += Item_ReplyAll;
                _item.Write += Item_Write;
            }
        }
        
        public bool SubjectChanged
        {
            get { return _subjectChanged; }
            set { _subjectChanged = value; }
        }

        public VoiceMessage VM
        {
            get
            {
                // Deserialized once and cached; if deserialization yields null, the next access
                // tries again.
                if (_vm == null)
                {
                    _vm = Utils.DeserializeMessage(_item);
                }
                return _vm;
            }
        }
        
        private void InspectorWrapper_Activate()
        {
            // notify the ribbon to update state of the forward/reply buttons
            Globals.ThisAddIn.InvalidateRibbon();
        }

        private void Item_Forward(object Forward, ref bool Cancel)
        {
            RDOLib.RDOSession RDOSession = Redemption.RedemptionLoader.new_RDOSession();
            // Sharing Outlook's MAPI session lets Redemption open the same item by EntryID without
            // a separate logon.
            RDOSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;
            RDOLib.RDOMail msgRDO = RDOSession.GetMessageFromID(_item.EntryID);
            // The as cast gives null when the property holds no VoiceMessage; Cancel is passed by
            // reference so NewVoiceMail can stop Outlook's own forward.
            string vm = Utils.GetUserProperty(msgRDO, "STVMMessage");
            Utils.NewVoiceMail(vm, ref Cancel, VMForm.Mode.Forward);
        }

        /// <summary>
        /// Same lookup as Item_Forward, but opens the new message in ReplyAll mode.
        /// </summary>
        private void Item_ReplyAll(object Response, ref bool Cancel)
        {
            RDOLib.RDOSession RDOSession = Redemption.RedemptionLoader.new_RDOSession();
            RDOSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;
            RDOLib.RDOMail msgRDO = RDOSession.GetMessageFromID(_item.EntryID);
            string vm = Utils.GetUserProperty(msgRDO, "STVMMessage");
            Utils.NewVoiceMail(vm, ref Cancel, VMForm.Mode.ReplyAll);
        }

        private void Item_Reply(object Response, ref bool Cancel)
        {
            RDOLib.RDOSession RDOSession = Redemption.RedemptionLoader.new_RDOSession();
            RDOSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;
            RDOLib.RDOMail msgRDO = RDOSession.GetMessageFromID(_item.EntryID);
            string vm = Utils.GetUserProperty(msgRDO, "STVMMessage");
            Utils.NewVoiceMail(vm, ref Cancel, VMForm.Mode.Reply);
        }

        private void Item_Write(ref bool Cancel)
        {
            // Event fired on save as well!
            if (!_subjectChanged) return;

            VMForm form = Utils.GetFormRegion(_inspector);
            // With no form region the flag stays set, so the next write tries again.
            if (form == null) return;

            Utils.ChangeSubject(VM.Guid, form.Subject);
            _subjectChanged = false;
        }
    }
}
