/*
 * Defines the list view that a quick dialer shows matches in. Callers give it contacts with
 * SetContacts, push presence updates by contact or by SIP URI, and move its selection by item or
 * sub-item. It reports back through action, contact-action and selection events.
 */
using System.Collections.Generic;
using EvroTro.PCM.Utils;
using System.Windows.Forms;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Controls
{
    public interface IQuickDialerListUI
    {
        event QuickDialerActionEventHandler QuickDialerActionEvent;
        event QuickDialerContactActionEventHandler QuickDialerContactActionEvent;
        event QuickDialerSelectionEventHandler QuickDialerSelectionEvent;

        bool KeyNavigating { get; set; }
        Control ThisControl { get; }

        PCMAction SelectedAction { get; }
        IContactPoint SelectedContactPoint { get; }
        ContactItem SelectedContact { get; }
        bool HotTrack { get; set; }
        bool ShowFunctionButtons { get; set; }
        bool ShowPresence { get; set; }
        bool ShowTreeExpander { get; set; }
        bool ShowSipPresence { get; set; }
        bool ForceSelection { get; set; }
        bool SelectSingleContacts { get; set; }
        bool ShowFeatures { get; set; }

        void SetContacts(List<ContactItem> listItems, bool bSingleSelectEligible);

		void UpdateContactTelephonyPresence(string nCID, int nCPID, CASPresence tp,
			FlagsFindFeatures eFeatures);

        void UpdateSipPresence(string sipUri, IMPresenceState tp);

        /// <summary>
        /// Unlike AdvanceItemSubSelection, this returns a string, so each forward or backward step
        /// hands a value back to the caller.
        /// </summary>
        string AdvanceItemSelection(bool bForward);
        void AdvanceItemSubSelection(bool bForward);

        void BestFitContent();

        void EliminateBorder();

        void OnMouseWheel(bool bForward);

        void RefreshRedialState();
    }

    /// <summary>
    /// Adds one redial query to the list UI. GetRedialIMMonitors returns void and works on a list
    /// the caller supplies.
    /// </summary>
    public interface IQuickDialerListUIWithRedial : IQuickDialerListUI
    {
        void GetRedialIMMonitors(List<string> listIM);
    }
}
