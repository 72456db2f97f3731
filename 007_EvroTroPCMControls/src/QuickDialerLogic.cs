/*
 * Drives a type-ahead contact lookup behind a quick-dialer text control. Typed text reaches
 * OnTextChanged only when ProcessTextChange is set. ExecuteFilter then starts an asynchronous name
 * search on ContactSearch.Instance and records its request id. The search callback
 * OnContactSearchResult swaps the set of accepted presence tokens and aggregates results whose
 * request id is still outstanding. OnQuickDialerFilter then moves to the control's UI thread and
 * either shows or closes a popup match list, or fills an externally supplied list. Two lists are
 * shared with callback threads under locks: outstanding request ids, which filter stale results,
 * and active event tokens, which filter presence updates that are forwarded to every attached
 * list.
 */
namespace EvroTro.PCM.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    using DevExpress.XtraEditors;

    using EvroTro.PCM.Contacts;
    using EvroTro.PCM.Utils;
    using EvroTro.Tracing;
    using EvroTro.UI;

    /// <summary>
    /// Inherits MarshalByRefObject so instances can be used through a remoting proxy across
    /// application domains; together with InitializeLifetimeService below, such a proxy does not
    /// expire.
    /// </summary>
    class QuickDialerLogic : MarshalByRefObject, IDisposable // Used interface instead of base class so can delegate behaviors for different quickdialer use cases.
    {
        #region Private Data Members
        /// <summary>
        /// True when results are shown in the lazily built popup; the UseMatchWindow and
        /// ExternalMatchWindow setters keep this and an external list from both being active.
        /// </summary>
        bool m_bUseMatchWindow = true;
        /// <summary>
        /// One-shot gate: OnTextChanged ignores text unless this is set, and clears it again after
        /// starting a search.
        /// </summary>
        bool m_bProcessTextChange = false;
        bool m_bKeyNavigating = false;
        /// <summary>
        /// These display settings are copied into the popup list when it is created, and the
        /// property setters push later changes into whichever lists exist.
        /// </summary>
        bool m_bShowFunctionButtons = false;
        bool m_bForceSelection = false;
        bool m_bSelectSingleContacts = true;
        bool m_bShowTreeExpander = true;
        bool m_bShowPresence = false;
        /// <summary>
        /// Set by every Resize of the dialer control; the popup size is recomputed only on its next
        /// show while this is set.
        /// </summary>
        bool m_bResizeQDMatch = true;
        /// <summary>
        /// Tracks whether EnableRedialPresence has already configured the redial window, so
        /// repeated calls do not reconfigure it and DisableRedialPresence acts only when it is on.
        /// </summary>
        bool m_bRedialPresenceOn = false;
        bool m_bSingleMatchShowPopup = true;
        /// <summary>
        /// Popup height in pixels used whenever the popup is resized; the width is derived from the
        /// control.
        /// </summary>
        int m_nDefMatchWindowHeight = 300;
        /// <summary>
        /// Last typed text, trimmed; used as the fallback text when navigation yields no item text.
        /// </summary>
        string m_strLastKeyed = string.Empty;
        /// <summary>
        /// Text actually sent to the search; it equals m_strLastKeyed unless OnTextChanged gets a
        /// separate non-empty token.
        /// </summary>
        string m_strLastKeyedToken = string.Empty;
        /// <summary>
        /// Search tokens whose presence updates are accepted; touched from search callback threads,
        /// so every access locks this list itself.
        /// </summary>
        List<int> m_listActiveEventTokens = new List<int>();
        /// <summary>
        /// Last aggregated result set; cleared before each new search and replaced when results
        /// arrive.
        /// </summary>
        List<ContactItem> m_listCASData = new List<ContactItem>();
        /// <summary>
        /// Left at enum value 0 means unset, which ExecuteFilter turns into MatchAny.
        /// </summary>
        QuickDialerFilter m_eQuickDialerFilter;
        IQuickDialer m_qd = null;
        /// <summary>
        /// Popup that hosts m_qdMatchWnd's control; both are built together in
        /// ShowMatchWindowAndFilter and dropped when the popup mode is turned off.
        /// </summary>
        QuickDialerPopup m_wndPopupMatch = null;
        IQuickDialerListUI m_qdMatchWnd = null;
        IQuickDialerListUI m_wndExternalMatch = null;
        /// <summary>
        /// Enabled only while the popup is open and raises PopupCancel, which closes the popup.
        /// </summary>
        QuickDialerMatchMessageFilter m_msgFilter = null;
        bool m_bAllowNewContactOption = false;
        IQuickDialerListUIWithRedial m_wndRedial = null;
        /// <summary>
        /// Request ids of searches whose results are still wanted; results with any other id are
        /// dropped in OnSearchResults, and clearing this list discards every pending search.
        /// </summary>
        List<int> m_oOutStandingRequestList = new List<int>();       
        #endregion

        #region Construction, Properties and Teardown
        /// <summary>
        /// The dialer must be non-null; its control's Resize only flags a later popup resize. The
        /// presence subscription is made only if ContactSearch.Instance already exists at
        /// construction time, and is not retried later.
        /// </summary>
        internal QuickDialerLogic(IQuickDialer qd)
        {
            this.m_qd = qd;
            this.m_qd.Control.Resize += new EventHandler(this.QuickDialer_Resize);
            this.m_msgFilter = new QuickDialerMatchMessageFilter(this.m_qd.Control);
            this.m_msgFilter.PopupCancel += new PopupCancelEventHandler(this.MsgFilter_PopupCancel);

            if (ContactSearch.Instance != null)
            {
                ContactSearch.Instance.OnSearchUpdateEvt += new ContactSearch.OnSearchUpdateHandler(Instance_OnSearchUpdateEvt);
            }
        }

        /// <summary>
        /// Returning null gives the remoting lease infinite lifetime.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Only marks the popup for resizing; the new size is applied the next time
        /// ShowMatchWindowAndFilter makes the popup visible.
        /// </summary>
        void QuickDialer_Resize(object sender, EventArgs e)
        {
            this.m_bResizeQDMatch = true;
        }

        internal int DefaultMatchWindowHeight
        {
            get { return this.m_nDefMatchWindowHeight; }
            set { this.m_nDefMatchWindowHeight = value; }
        }

        /// <summary>
        /// Turning this on drops any external list; turning it off closes and disposes the popup.
        /// The list is set to null, so the next popup builds a fresh one from the current settings.
        /// </summary>
        internal bool UseMatchWindow
        {
            get
            {
                return this.m_bUseMatchWindow;
            }
            set
            {
                if (this.m_bUseMatchWindow != value)
                {
                    this.m_bUseMatchWindow = value;
                    if (this.m_bUseMatchWindow)
                    {
                        // Lose external match window if using the popup.
                        this.ExternalMatchWindow = null;
                    }
                    else
                    {
                        // Lose popup match window if using external
                        // Close the popup before dereferencing it!
                        this.CloseMatchWindow();
                        this.m_qdMatchWnd = null;
                        if (this.m_wndPopupMatch != null)
                        {
                            this.m_wndPopupMatch.Dispose();
                            this.m_wndPopupMatch = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A new external list is unhooked from the old one's selection event and receives the
        /// current key-navigation, presence and tree-expander settings. Assigning a non-null list
        /// switches popup mode off, which disposes the popup. Assigning null leaves UseMatchWindow
        /// unchanged.
        /// </summary>
        internal IQuickDialerListUI ExternalMatchWindow
        {
            get { return this.m_wndExternalMatch; }
            set
            {
                if (this.m_wndExternalMatch != value)
                {
                    if (this.m_wndExternalMatch != null)
                    {
                        this.m_wndExternalMatch.QuickDialerSelectionEvent -= new QuickDialerSelectionEventHandler(this.ExternalMatchControl_QuickDialerSelectionEvent);
                    }
                    if (value != null)
                    {
                        // can't have both match windows active!
                        this.UseMatchWindow = false;
                        value.KeyNavigating = this.m_bKeyNavigating;
                        value.QuickDialerSelectionEvent += new QuickDialerSelectionEventHandler(this.ExternalMatchControl_QuickDialerSelectionEvent);
                        value.ShowPresence = this.m_bShowPresence;
                        value.ShowTreeExpander = this.m_bShowTreeExpander;
                    }
                    this.m_wndExternalMatch = value;
                }
            }
        }

        /// <summary>
        /// Presence is switched off on the outgoing window before the swap, which leaves
        /// m_bRedialPresenceOn false, so the next EnableRedialPresence configures the new window.
        /// </summary>
        internal IQuickDialerListUIWithRedial RedialWindow
        {
            get { return this.m_wndRedial; }
            set
            {
                if (this.m_wndRedial != value)
                {
                    this.DisableRedialPresence();
                    this.m_wndRedial = value;
                }
            }
        }

        internal bool AllowNewContactOption
        {
            get { return this.m_bAllowNewContactOption; }
            set { this.m_bAllowNewContactOption = value; }
        }
        #endregion
                
        #region Event Handling
        /// <summary>
        /// When the event carries a contact point and the reported total is anything but exactly
        /// one contact, the dialer text is replaced with that point's address; for a null event or
        /// no point the text is left alone.
        /// </summary>
        void ExternalMatchControl_QuickDialerSelectionEvent(object sender, QuickDialerSelectionEventArgs e)
        {
            if (this.m_qd != null)
            {
                string strText = this.m_strLastKeyed;
                if ((e != null) && (e.ContactPoint != null) && (e.TotalContacts != 1))
                {
                    strText = e.ContactPoint.Address;
                    this.m_qd.Control.Text = strText;
                    
                }                
            }
        }

        /// <summary>
        /// Order matters: ExecuteFilter first takes the oldest active token for the new search,
        /// then the gate is cleared, and only then are the remaining tokens cancelled. Example:
        /// active tokens [7, 9] → 7 is passed to the lookup and 9 is cancelled.
        /// </summary>
        internal void OnTextChanged(string strText, string strThisToken = null)
        {
            if (this.m_bProcessTextChange)
            {
                this.m_strLastKeyed = strText.Trim();
                if (!string.IsNullOrEmpty(strThisToken))
                {
                    this.m_strLastKeyedToken = strThisToken.Trim();
                }
                else
                {
                    this.m_strLastKeyedToken = this.m_strLastKeyed;
                }                
                this.ExecuteFilter();
                this.m_bProcessTextChange = false;
                this.CancelAllSearchTokens();
            }            
        }

        /// <summary>
        /// Zero tokens are skipped; a token already present is traced and not added twice.
        /// </summary>
        private void AddNewEventTokensToList(List<ContactSearchResult> results)
        {
            lock (this.m_listActiveEventTokens)
            {
                foreach (ContactSearchResult result in results)
                {
                    if (result.SearchToken != 0)
                    {
                        if (!this.m_listActiveEventTokens.Contains(result.SearchToken))
                        {
                            this.m_listActiveEventTokens.Add(result.SearchToken);
                        }
                        else
                        {
                            ShoreTrace.TraceLn("QuickDialerLogic:OnContactSearchResult: ERROR duplicate presence traking id found for " + result.SearchToken.ToString());
                        }
                    }
                }
            }

        }

        /// <summary>
        /// This is the callback given to LookupByNameUsingFilter, and it is also called directly
        /// with an empty list for empty input. Old tokens are cancelled before the new ones are
        /// stored, so the new ones survive.
        /// </summary>
        internal void OnContactSearchResult(List<ContactSearchResult> results)
        {
            // Cancel existing search tokens since our search has been updated.
            this.CancelAllSearchTokens();

            // Store these new search tokens so we can ignore events from previous searches.
            AddNewEventTokensToList(results);

            // Update contacts with new data.
            this.OnSearchResults(results);
        }

        /// <summary>
        /// Called for each contact search
        /// </summary>
        /// <param name="results"></param>
        public void OnSearchResults(List<ContactSearchResult> results)
        {
            // Aggregate results.
            List<ContactItem> aggregatedResults = new List<ContactItem>();
            // A result counts only if its RequestId is outstanding, and removing the id drops any
            // second result with the same id. Example: outstanding {12}, results for 11 and 12 →
            // only 12's contacts are used and the list becomes empty. Contacts are appended per
            // result without cross-result de-duplication.
            foreach (ContactSearchResult result in results)
            {
                // If this is our currently outstanding request, 
                // remove it since it will be handled here and we know it isn't stale.
                lock (this.m_oOutStandingRequestList)
                {
                    if (this.m_oOutStandingRequestList.Contains(result.RequestId))
                    {
                        this.m_oOutStandingRequestList.Remove(result.RequestId);
                    }
                    else
                    {
                        // Skip this result since it may be stale.
                        continue;
                    }
                }
                Dictionary<string, ContactItem> contacts = result.ContactsById;
                foreach (string id in contacts.Keys)
                {
                    aggregatedResults.Add(contacts[id]);
                }
            }
            
            //Check if new Contact button need to be enabled
            if (this.m_bAllowNewContactOption && (aggregatedResults.Count > 0))
            {
                //Add Dummy Contact Item after Search is Complete
                aggregatedResults.Add(new NewContactItem());
            }

            // Store the contacts as CAS data.
            // CAS data is a concise list for redial over union of search results.
            lock (this.m_listCASData)
            {
                // By this point aggregatedResults already ends with a NewContactItem when that
                // option is on and at least one real contact arrived, so an empty search never
                // yields only the new-contact entry. The display below is then driven with
                // m_strLastKeyedToken even if that text has since changed.
                this.m_listCASData.Clear();
                this.m_listCASData.AddRange(aggregatedResults);
            }

            // Update the display.
            // Text is potentially stale, but asynchronously arriving search tokens will update the display
            this.OnQuickDialerFilter(this, new QuickDialerFilterEventArgs(this.m_strLastKeyedToken, aggregatedResults));
        }

        /// <summary>
        /// Does nothing when neither the popup nor an external list is in use. Non-empty text
        /// starts a new asynchronous lookup; empty text discards pending searches and pushes an
        /// empty result through the normal path, so the popup closes and the external list is
        /// emptied.
        /// </summary>
        private void ExecuteFilter()
        {
            if ((this.UseMatchWindow) || (this.ExternalMatchWindow != null))
            {
                if (!string.IsNullOrEmpty(this.m_strLastKeyedToken))
                {                    
                    QuickDialerFilter filter = this.m_eQuickDialerFilter;
                    if (filter == 0)
                    {
                        filter = QuickDialerFilter.MatchAny;
                    }

                    int nEventToken = 0;                    
                    lock (this.m_listActiveEventTokens)
                    {
                        if (this.m_listActiveEventTokens.Count > 0)
                        {
                            // The oldest token is handed to the new lookup and removed here, so
                            // the CancelAllSearchTokens that follows in OnTextChanged does not
                            // cancel it; 0 is passed when there is none.
                            nEventToken = this.m_listActiveEventTokens[0];
                            this.m_listActiveEventTokens.RemoveAt(0);
                        }
                    }

                    lock (this.m_listCASData)
                    {
                        this.m_listCASData.Clear();
                    }

                    // Results come back through OnContactSearchResult, possibly on another thread,
                    // which is why the shared lists are locked.
                    int nRequestId = ContactSearch.Instance.LookupByNameUsingFilter(this.m_strLastKeyedToken, filter,
                        OnContactSearchResult, this.m_qd.TagForSkippingOutdatedRequests, nEventToken);

                    lock (this.m_oOutStandingRequestList)
                    {
                        // The id is recorded only once, so a repeated id does not let a second
                        // result through.
                        if (!this.m_oOutStandingRequestList.Contains(nRequestId))
                        {
                            this.m_oOutStandingRequestList.Add(nRequestId);
                        }
                    }
                }
                else
                {
                    // empty input, clear outstanding requests.
                    lock (this.m_oOutStandingRequestList)
                    {
                        this.m_oOutStandingRequestList.Clear();
                    }

                    // The outstanding list is empty, so no stale result can reopen the popup after
                    // this empty update.
                    this.OnContactSearchResult(new List<ContactSearchResult>());
                }
            }
        }

        /// <summary>
        /// Takes a snapshot and empties the list under the lock, then calls ContactSearch outside
        /// the lock; with no tokens nothing is sent.
        /// </summary>
        private void CancelAllSearchTokens()
        {
            int[] canceledTokens = null;
            lock (this.m_listActiveEventTokens)
            {
                canceledTokens = this.m_listActiveEventTokens.ToArray();
                this.m_listActiveEventTokens.Clear();
            }
            if (canceledTokens != null && canceledTokens.Length > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (int tkn in canceledTokens)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(tkn);
                }

                ContactSearch.Instance.CancleQDUpdateEvents(canceledTokens);
            }
        }

        #endregion 

        #region External Controlled Behavior

        /// <summary>
        /// Returns true to close, except when the newly active handle belongs to the popup or to a
        /// control inside it. FromChildHandle is tried when the handle is not a control's own
        /// handle. Without a popup the result is always true.
        /// </summary>
        internal bool OnLostFocus(IntPtr hwndActive)
        {
            bool bClose = true;
            if (this.m_wndPopupMatch != null)
            {
                Control cntrlActivated = Control.FromHandle(hwndActive);
                if (cntrlActivated == null)
                {
                    cntrlActivated = Control.FromChildHandle(hwndActive);
                }
                if (cntrlActivated != null)
                {
                    if (cntrlActivated.Equals(this.m_wndPopupMatch) || this.m_wndPopupMatch.Contains(cntrlActivated))
                    {
                        bClose = false;
                    }
                }                
            }
            return bClose;
        }

        /// <summary>
        /// The singleton raises this for every search; only tokens in the active list are handled.
        /// OnSearchUpdate may only queue work via BeginInvoke, so QuickDialerContactUpdated can
        /// fire on this thread before the lists are updated.
        /// </summary>
        private void Instance_OnSearchUpdateEvt(int nSearchID, QuickDialerPresenceEventArgs evt)
        {
            bool bProcess = false;
            lock (this.m_listActiveEventTokens)
            {
                bProcess = this.m_listActiveEventTokens.Contains(nSearchID);
            }
            if (bProcess)
            {
                this.OnSearchUpdate(nSearchID, evt);
                if (this.QuickDialerContactUpdated != null)
                {
                    this.QuickDialerContactUpdated(this, new EventArgs());
                }
            }
        }
        
        /// <summary>
        /// Called for each contact search presence update.
        /// One of these is probably called per contact + contact feature set.
        /// </summary>
        /// <param name="nSearchToken"></param>
        /// <param name="evt"></param>
        public void OnSearchUpdate(int nSearchToken,  QuickDialerPresenceEventArgs evt)            
        {            
            // Without a dialer control the update runs on the calling thread; otherwise it is
            // re-posted to the control's thread and this call returns.
            Control txtQuickDialer = null;
            if (this.m_qd != null)
            {
                txtQuickDialer = this.m_qd.Control;
            }

            if (txtQuickDialer != null && txtQuickDialer.InvokeRequired)
            {
                txtQuickDialer.BeginInvoke(new ContactSearch.OnSearchUpdateHandler(OnSearchUpdate), new object[]{nSearchToken, evt});
                return;
            }
            
            // Each contact point's presence and features go to every attached list: the external
            // list, the popup list and the redial window.
            foreach (int cpID in evt.ContactPointPresence.Keys)
            {
                CASPresence cpPres = evt.ContactPointPresence[cpID].Presence;
                if (this.m_wndExternalMatch != null)
                {
                    this.m_wndExternalMatch.UpdateContactTelephonyPresence(evt.ContactID, cpID, cpPres, evt.ContactPointPresence[cpID].Features);
                }
                if (this.m_qdMatchWnd != null)
                {
                    this.m_qdMatchWnd.UpdateContactTelephonyPresence(evt.ContactID, cpID, cpPres, evt.ContactPointPresence[cpID].Features);
                }
                if (this.m_wndRedial != null)
                {
                    this.m_wndRedial.UpdateContactTelephonyPresence(evt.ContactID, cpID, cpPres, evt.ContactPointPresence[cpID].Features);
                }
            }
        }

        /// <summary>
        /// Re-posts itself to the control's thread when needed. Both OnSearchResults and the
        /// empty-input path end here, so this decides whether the popup is shown or closed.
        /// </summary>
        internal void OnQuickDialerFilter(Object sender, QuickDialerFilterEventArgs e)
        {
            Control cntrlQD = null;
            if (this.m_qd != null)
            {
                cntrlQD = this.m_qd.Control;
            }
            if ((cntrlQD != null) && (cntrlQD.InvokeRequired))
            {
                cntrlQD.BeginInvoke(new QuickDialerFilterEventHandler(this.OnQuickDialerFilter), new object[] { sender, e});                
                return;                
            }
            if (e != null)
            {
                // Example: 2 matches → show; 1 match → show only when SingleMatchShowPopup; 0 or
                // null → never. An empty target also closes the popup.
                bool bShow = (e.ListMatches != null) && ((e.ListMatches.Count > 1) || 
                    (this.m_bSingleMatchShowPopup && (e.ListMatches.Count > 0)));
                if (this.m_bUseMatchWindow)
                {
                    if (bShow && !string.IsNullOrEmpty(e.Target))
                    {
                        this.ShowMatchWindowAndFilter(e.Target, e.ListMatches);
                    }
                    else
                    {
                        this.CloseMatchWindow();
                    }
                }               
                
                // The external list is skipped while its control is disposed or disposing. The
                // owner's filter event is raised only together with an update of the external
                // list.
                if ((this.m_qd != null) && (this.m_wndExternalMatch != null) && (!this.m_wndExternalMatch.ThisControl.IsDisposed && !this.m_wndExternalMatch.ThisControl.Disposing))
                {                    
                    // Single-select is allowed only when the target begins with a letter.
                    this.m_wndExternalMatch.SetContacts(e.ListMatches, FilterIsSingleSelectEligible(e.Target));
                    this.m_qd.DoQuickDialerFilterEvent(e);
                }

                //#5504: Remove the extra decoration in the list
                if (bShow && this.m_qd != null)
                {
                    List<string> alreadyNavigable = new List<string>();
                    //Look for contact link that will have SIP prefix to display Presence Decoration
                    foreach (ContactItem contactResult in e.ListMatches)
                    {
                        //Got to the exact Contact Points to Display Presence
                        foreach (IContactPoint cp in contactResult.ContactPoints)
                        {
                            if ((cp.ContactPointType == ContactPointType.Sip))
                            {
                                bool display = false;
                                //Check for 7.0 use case of carrier
                                if (ContactSearch.IsContactPointFeatureAllowed(cp, CAS.Definitions.FlagsFindFeatures.Carrier))
                                {
                                    display = true;
                                }
                                else
                                {
                                    //Check for 7.1 use case of enabled for streaming presence download and won't require endpoint license
                                    BuddyData buddyConfigData = BuddyConfig.Instance.FindBuddyWithContactLink(contactResult.ContactLink.ContactID);

                                    if (buddyConfigData != null)
                                    {
                                        display = true;
                                    }
                                }

                                //Check If The Contact is enabled either in Carrier or in Users Config
                                if (display)
                                {
                                }
                                else
                                {
                                    break;
                                }

                                //Avoid Duplicates
                                if (alreadyNavigable.Contains(cp.Address))
                                {
                                    break;
                                }

                                alreadyNavigable.Add(cp.Address);
                                break;
                            }
                        }
                    }
                    // After a shown result, SIP presence decoration is turned off on the external
                    // list if one exists, otherwise on the popup list.
                    if (this.m_wndExternalMatch != null)
                    {
                        this.m_wndExternalMatch.ShowSipPresence = false;
                    }
                    else if (this.m_qdMatchWnd != null)
                    {
                        this.m_qdMatchWnd.ShowSipPresence = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the popup list's selection only while the popup is visible; otherwise it returns
        /// null.
        /// </summary>
        internal ContactItem GetCurrentSelection()
        {
            if ((this.m_wndPopupMatch != null) && 
                this.m_wndPopupMatch.Visible &&
                (this.m_qdMatchWnd != null))
            {
                return this.m_qdMatchWnd.SelectedContact;
            }
            return null;
        }
        
        /// <summary>
        /// The selection is read from the popup before it is closed, because closing happens right
        /// after. Unspecified becomes Autodetect. Without a confirmed point, strTarget is
        /// dereferenced, so it must not be null then.
        /// </summary>
        internal void ExecuteCurrentSelection(string strTarget)
        {
            ContactItem contactItem = null;
            IContactPoint confirmedMatchContactPoint = null;
            PCMAction eConfirmedAction = PCMAction.Unspecified;
            if ((this.m_wndPopupMatch != null) && 
                this.m_wndPopupMatch.Visible &&
                (this.m_qdMatchWnd != null))
            {
                eConfirmedAction = this.m_qdMatchWnd.SelectedAction;
                contactItem = this.m_qdMatchWnd.SelectedContact;
                confirmedMatchContactPoint = this.m_qdMatchWnd.SelectedContactPoint;
                this.CloseMatchWindow();
            }
            if (eConfirmedAction == PCMAction.Unspecified)
            {
                eConfirmedAction = PCMAction.Autodetect;
            }            
            // If we didn't get a confirmed match, use our typed text plus default phone.
            if (confirmedMatchContactPoint == null)
            {
                // Example: "sip:x@y" becomes a one-off SIP point for "x@y" (the four-character
                // prefix is stripped); any other text, digits included, becomes a phone point as
                // typed.
                if (strTarget.StartsWith("sip:"))
                {
                    confirmedMatchContactPoint = new OneOffSipContactPoint(strTarget.Substring(4));
                }
                else
                {
                    confirmedMatchContactPoint = new PhoneContactPoint(strTarget);
                }
                // Acting on typed text discards pending searches, so their late results are
                // dropped.
                lock (this.m_oOutStandingRequestList)
                {
                    this.m_oOutStandingRequestList.Clear();
                }
            }

            if (this.m_qd != null)
            {
                // The action event is always raised when a dialer exists; the contact action
                // follows only when a list contact was selected.
                this.m_qd.DoQuickDialerActionEvent(new QuickDialerActionEventArgs(confirmedMatchContactPoint, eConfirmedAction, null));
                if (contactItem != null)
                {
                    this.m_qd.DoQuickDialerContactActionEvent(new QuickDialerContactActionEventArgs(contactItem, confirmedMatchContactPoint, eConfirmedAction, null));
                }
            }
        }

        /// <summary>
        /// Acts only on a visible popup. Besides closing it, presence tokens are cancelled and
        /// pending request ids are forgotten, so late results aggregate to nothing and cannot
        /// reopen it.
        /// </summary>
        internal void CloseMatchWindow()
        {
            if ((this.m_wndPopupMatch != null) && this.m_wndPopupMatch.Visible)
            {
                this.m_wndPopupMatch.Close();
                this.CancelAllSearchTokens();
                lock (this.m_oOutStandingRequestList)
                {
                    this.m_oOutStandingRequestList.Clear();
                }
            }
        }
        #endregion 

        #region Internally Controlled Behavior
        /// <summary>
        /// Forwards the list's action to the dialer, then closes the popup through the common path.
        /// </summary>
        private void QuickDialerMatchWindow_QuickDialerActionEvent(object sender, QuickDialerActionEventArgs e)
        {
            if (this.m_qd != null)
            {
                this.m_qd.DoQuickDialerActionEvent(e);
            }
            this.CloseMatchWindow();
        }

        /// <summary>
        /// Screen point 2 pixels below the control's bottom-left corner; example: a control of
        /// height 20 maps client point (0, 22).
        /// </summary>
        internal static Point GetDefaultMatchWndLocation(Control c)
        {
            return c.PointToScreen(new Point(0, c.Height + 2));
        }

        /// <summary>
        /// Examples: "Bob" → true, "555" → false, "" or null → false.
        /// </summary>
        private bool FilterIsSingleSelectEligible(string strFilter)
        {
            return (!string.IsNullOrEmpty(strFilter) && Char.IsLetter(strFilter[0]));
        }

        /// <summary>
        /// Builds the list and popup lazily on first use with the current settings. The contacts
        /// are refreshed on every call, but size and position are computed only when the popup is
        /// not yet visible.
        /// </summary>
        internal void ShowMatchWindowAndFilter(string strFilter, List<ContactItem> listItems)
        {
            if (this.m_qd != null)
            {
                if (this.m_qdMatchWnd == null)
                {
                    this.m_qdMatchWnd = new QuickDialerExplorer();
                    this.m_qdMatchWnd.ThisControl.Dock = DockStyle.Fill;
                    this.m_qdMatchWnd.ThisControl.Location = new System.Drawing.Point(0, 0);
                    this.m_qdMatchWnd.ThisControl.Name = "QuickDialer Match List";
                    this.m_qdMatchWnd.ThisControl.Size = new System.Drawing.Size(292, 273);
                    this.m_qdMatchWnd.ThisControl.TabIndex = 0;
                    this.m_qdMatchWnd.ShowFunctionButtons = this.m_bShowFunctionButtons;
                    this.m_qdMatchWnd.ForceSelection = this.m_bForceSelection;
                    this.m_qdMatchWnd.SelectSingleContacts = this.m_bSelectSingleContacts;
                    this.m_qdMatchWnd.ShowPresence = this.m_bShowPresence;
                    this.m_qdMatchWnd.ShowTreeExpander = this.m_bShowTreeExpander;
                    this.m_qdMatchWnd.EliminateBorder();
                    this.m_qdMatchWnd.HotTrack = true;
                    this.m_qdMatchWnd.ShowFeatures = this.m_bAllowNewContactOption;
                    this.m_qdMatchWnd.QuickDialerActionEvent += new QuickDialerActionEventHandler(this.QuickDialerMatchWindow_QuickDialerActionEvent);
                    this.m_qdMatchWnd.QuickDialerContactActionEvent += new QuickDialerContactActionEventHandler(this.QuickDialerMatchWindow_QuickDialerContactActionEvent);
                }
                if (this.m_wndPopupMatch == null)
                {
                    this.m_wndPopupMatch = new QuickDialerPopup(this.m_qdMatchWnd.ThisControl, "QuickDialer Match Window");
                    this.m_wndPopupMatch.Opened += new EventHandler(this.MatchDropDown_Opened);
                    this.m_wndPopupMatch.Closed += new ToolStripDropDownClosedEventHandler(this.MatchDropDown_Closed);
                    // Re-assigning the property pushes the flag into the just-created list.
                    this.KeyNavigating = this.m_bKeyNavigating;
                }

                this.m_qdMatchWnd.SetContacts(listItems, FilterIsSingleSelectEligible(strFilter));

                if (!this.m_wndPopupMatch.Visible)
                {
                    ToolStripControlHost hostPopup = this.m_wndPopupMatch.ToolStripControlHost;                    
                    if (this.m_bResizeQDMatch)
                    {
                        // Width is the control width minus a scroll bar width, but at least 350.
                        // Example: 500 wide and 17-pixel scroll bar → 483 ×
                        // m_nDefMatchWindowHeight; 300 wide → 350.
                        this.m_wndPopupMatch.Size = new Size(Math.Max(this.m_qd.Control.Width - SystemInformation.VerticalScrollBarWidth, 350),
                            this.m_nDefMatchWindowHeight);
                        this.m_bResizeQDMatch = false;
                    }
                    // With AutoClose off, closing is left to CloseMatchWindow, which is reached
                    // through the message filter's PopupCancel and the other paths here.
                    this.m_wndPopupMatch.AutoClose = false;
                    Control cntrlParent = UIUtilities.FindParentControl(this.m_qd.Control);
                    Point ptLocation = this.m_qd.MatchWndLocation;
                    // The expected area is the hosted control's size plus 8 pixels of height at
                    // the dialer's chosen match location.
                    Rectangle rcExpected = new Rectangle(ptLocation, new Size(hostPopup.Width, hostPopup.Height + 8));
                    // The parent is passed as an IAppBar; if it is not one, the cast yields null.
                    rcExpected = UIUtilities.PlaceInWorkspaceUnionAppBar(rcExpected, cntrlParent as IAppBar);
                    if (!rcExpected.Location.Equals(ptLocation))
                    {
                        Rectangle rcQDInScreenCoords = this.m_qd.Control.RectangleToScreen(cntrlParent.ClientRectangle);   
                        // When placement moved the popup vertically, it is re-fitted above the
                        // dialer on the screen under the mouse. Usable height = dialer top − 4 −
                        // scroll bar width − work-area top; example: 700 − 4 − 17 − 0 = 679.
                        if (rcExpected.Location.Y != ptLocation.Y)
                        {
                            // Adjust workarea accounting for taskbar, and leaving enough room for original location and scroll bar.
                            Rectangle rcUsable = Screen.FromPoint(Control.MousePosition).WorkingArea;
                            rcUsable.Height = rcQDInScreenCoords.Top  - 4 - SystemInformation.VerticalScrollBarWidth - rcUsable.Top;
                            rcExpected = UIUtilities.PlaceInRectangle(rcExpected, rcUsable);
                        }
                    }

                    // The owner is notified before showing. After showing, the list fits its
                    // content and the popup repaints.
                    this.m_qd.BeforeShowMatchWindow();                 
                    this.m_wndPopupMatch.Show(rcExpected.Location);
                    this.m_qdMatchWnd.BestFitContent();
                    this.m_wndPopupMatch.Refresh();
                }
            }
        }

        private void QuickDialerMatchWindow_QuickDialerContactActionEvent(object sender, QuickDialerContactActionEventArgs e)
        {
            if (this.m_qd != null)
            {
                this.m_qd.DoQuickDialerContactActionEvent(e);
            }
        }

        /// <summary>
        /// The message filter is disabled whenever the popup closes.
        /// </summary>
        private void MatchDropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (this.m_msgFilter != null)
            {
                this.m_msgFilter.Disable();
            }
        }

        /// <summary>
        /// The filter is enabled for the popup that just opened.
        /// </summary>
        private void MatchDropDown_Opened(object sender, EventArgs e)
        {
            if (this.m_msgFilter != null)
            {
                this.m_msgFilter.Enable(sender as ToolStripDropDown);
            }
        }

        /// <summary>
        /// A cancel from the filter uses the same close path, so tokens and pending requests are
        /// dropped too.
        /// </summary>
        private void MsgFilter_PopupCancel(object sender, PopupCancelEventArgs e)
        {
            this.CloseMatchWindow();
        }

        /// <summary>
        /// An external list takes priority; the popup list is used only while the popup is visible.
        /// The item's text is returned, or m_strLastKeyed when no list answers or it returns null.
        /// A navigation event with sub-selection false is raised either way.
        /// </summary>
        internal string AdvanceItemSelection(bool bForward)
        {
            string strText = this.m_strLastKeyed;
            if (this.m_wndExternalMatch != null)
            {
                string strExternalMatchText = this.m_wndExternalMatch.AdvanceItemSelection(bForward);
                if (strExternalMatchText != null)
                {
                    strText = strExternalMatchText;
                }
            }
            else if ((this.m_qdMatchWnd != null) && ((this.m_wndPopupMatch != null) && this.m_wndPopupMatch.Visible))
            {
                string strMatchText = this.m_qdMatchWnd.AdvanceItemSelection(bForward);
                if (strMatchText != null)
                {
                    strText = strMatchText;
                }
            }
            if (this.m_qd != null)
            {
                this.m_qd.DoQuickDialerNavigationEvent(new QuickDialerNavigationEventArgs(bForward, false));
            }
            return strText;
        }

        /// <summary>
        /// Same routing as AdvanceItemSelection, but for the sub-item level; the event is raised
        /// with sub-selection true.
        /// </summary>
        internal void AdvanceItemSubSelection(bool bForward)
        {
            if (this.m_wndExternalMatch != null)
            {
                this.m_wndExternalMatch.AdvanceItemSubSelection(bForward);
            }
            else if ((this.m_qdMatchWnd != null) && ((this.m_wndPopupMatch != null) && this.m_wndPopupMatch.Visible))
            {
                this.m_qdMatchWnd.AdvanceItemSubSelection(bForward);
            }
            if (this.m_qd != null)
            {
                this.m_qd.DoQuickDialerNavigationEvent(new QuickDialerNavigationEventArgs(bForward, true));
            }
        }

        /// <summary>
        /// True only in popup mode with the popup built and visible.
        /// </summary>
        internal bool ShowingMatchWindow
        {
            get
            {
                return ((this.m_bUseMatchWindow) && (this.m_wndPopupMatch != null) && (this.m_wndPopupMatch.Visible));
            }
        }

        /// <summary>
        /// Set this before a text change to have OnTextChanged start a search; it resets itself
        /// after one search.
        /// </summary>
        internal bool ProcessTextChange
        {
            get
            {
                return this.m_bProcessTextChange;
            }
            set
            {
                this.m_bProcessTextChange = value;
            }
        }

        /// <summary>
        /// Pushed to both the popup list and the external list; a later-created popup list also
        /// receives it in ShowMatchWindowAndFilter.
        /// </summary>
        internal bool KeyNavigating
        {
            get
            {
                return this.m_bKeyNavigating;
            }
            set
            {
                this.m_bKeyNavigating = value;
                if (this.m_qdMatchWnd != null)
                {
                    this.m_qdMatchWnd.KeyNavigating = this.m_bKeyNavigating;
                }
                if (this.m_wndExternalMatch != null)
                {
                    this.m_wndExternalMatch.KeyNavigating = this.m_bKeyNavigating;
                }
            }
        }

        /// <summary>
        /// Like ForceSelection and SelectSingleContacts, this reaches only the popup list, not an
        /// external one.
        /// </summary>
        internal bool ShowFunctionButtons
        {
            get
            {
                return this.m_bShowFunctionButtons;
            }
            set
            {
                this.m_bShowFunctionButtons = value;
                if (this.m_qdMatchWnd != null)
                {
                    this.m_qdMatchWnd.ShowFunctionButtons = this.m_bShowFunctionButtons;
                }
            }
        }

        internal bool ForceSelection
        {
            get
            {
                return this.m_bForceSelection;
            }
            set
            {
                this.m_bForceSelection = value;
                if (this.m_qdMatchWnd != null)
                {
                    this.m_qdMatchWnd.ForceSelection = this.m_bForceSelection;
                }
            }
        }

        internal bool SelectSingleContacts
        {
            get
            {
                return this.m_bSelectSingleContacts;
            }
            set
            {
                this.m_bSelectSingleContacts = value;
                if (this.m_qdMatchWnd != null)
                {
                    this.m_qdMatchWnd.SelectSingleContacts = this.m_bSelectSingleContacts;
                }
            }
        }

        /// <summary>
        /// Like ShowPresence, this is pushed to both the external and the popup list.
        /// </summary>
        internal bool ShowTreeExpander
        {
            get
            {
                return this.m_bShowTreeExpander;
            }
            set
            {
                this.m_bShowTreeExpander = value;
                if (this.m_wndExternalMatch != null)
                {
                    this.m_wndExternalMatch.ShowTreeExpander = this.m_bShowTreeExpander;
                }
                if (this.m_qdMatchWnd != null)
                {
                    this.m_qdMatchWnd.ShowTreeExpander = this.m_bShowTreeExpander;
                }
            }
        }

        internal bool ShowPresence
        {
            get
            {
                return this.m_bShowPresence;
            }
            set
            {
                this.m_bShowPresence = value;
                if (this.m_wndExternalMatch != null)
                {
                    this.m_wndExternalMatch.ShowPresence = this.m_bShowPresence;
                }
                if (this.m_qdMatchWnd != null)
                {
                    this.m_qdMatchWnd.ShowPresence = this.m_bShowPresence;
                }
            }
        }

        /// <summary>
        /// Read at each search; value 0 is searched as MatchAny.
        /// </summary>
        internal QuickDialerFilter QuickDialerFilter
        {
            get
            {
                return this.m_eQuickDialerFilter;
            }
            set
            {
                this.m_eQuickDialerFilter = value;
            }
        }

        /// <summary>
        /// Controls whether exactly one match still opens the popup; see the bShow rule in
        /// OnQuickDialerFilter.
        /// </summary>
        internal bool SingleMatchShowPopup
        {
            get { return this.m_bSingleMatchShowPopup; }
            set { this.m_bSingleMatchShowPopup = value; }
        }    

        /// <summary>
        /// Unlike keyboard navigation, the wheel goes to both lists when both exist.
        /// </summary>
        internal void OnMouseWheel(bool bForward)
        {
            if (this.m_qdMatchWnd != null)
            {
                this.m_qdMatchWnd.OnMouseWheel(bForward);
            }
            if (this.m_wndExternalMatch != null)
            {
                this.m_wndExternalMatch.OnMouseWheel(bForward);
            }
        }

        /// <summary>
        /// Acts only while redial presence is on: it turns off both presence displays and clears
        /// the flag so EnableRedialPresence can configure again.
        /// </summary>
        internal void DisableRedialPresence()
        {
            if ((this.m_qd != null) && this.m_bRedialPresenceOn)
            {
                this.m_wndRedial.ShowSipPresence = false;
                this.m_wndRedial.ShowPresence = false;
                this.m_bRedialPresenceOn = false;
            }
        }

        /// <summary>
        /// The token is registered so its presence updates pass Instance_OnSearchUpdateEvt and
        /// reach the redial window; a duplicate is only traced. Window setup runs once per enable;
        /// without a redial window the flag stays false, so a later call tries again.
        /// </summary>
        internal void EnableRedialPresence(int nSearchToken)
        {
            lock (this.m_listActiveEventTokens)
            {
                if (!this.m_listActiveEventTokens.Contains(nSearchToken))
                {
                    this.m_listActiveEventTokens.Add(nSearchToken);
                }
                else
                {
                    ShoreTrace.TraceLn("QuickDialerLogic:EnableRedialPresence: ERROR duplicate presence traking id found for " + nSearchToken.ToString());
                }
            }

            if ((this.m_qd != null) && (!this.m_bRedialPresenceOn))
            {
                if (this.m_wndRedial != null)
                {
                    List<string> strContactIDList = new List<string>();
                    this.m_wndRedial.GetRedialIMMonitors(strContactIDList);
                    this.m_wndRedial.ShowSipPresence = false;
                    this.m_wndRedial.ShowPresence = true;
                    this.m_bRedialPresenceOn = true;
                    this.m_wndRedial.RefreshRedialState();
                }
            }
        }

        /// <summary>
        /// Simulates typing into the editor: backspace (8) or any non-control character; other
        /// control characters are ignored. Example: "abc" with caret at 3 and 'd' → "abcd", caret
        /// 4. Example: "abc" with selection start 1, length 1 and backspace → "ac", caret 1. The
        /// gate is then forced on so the new text is searched immediately.
        /// </summary>
        internal void FakeKeyPress(TextEdit oTextEdit, char c)
        {
            bool bBS = (((char)c == 8));
            if (bBS || !char.IsControl(c))
            {
                string strText = oTextEdit.Text;
                int nSelStart = oTextEdit.SelectionStart;
                int nSelLen = oTextEdit.SelectionLength;
                if (nSelLen > 0)
                {
                    strText = strText.Remove(nSelStart, nSelLen);
                }
                else if (bBS && (nSelStart > 0))
                {
                    // Backspace without a selection removes the character before the caret; at
                    // caret 0 the text is unchanged.
                    strText = strText.Remove(nSelStart - 1, 1);
                    --nSelStart;
                }
                if (!bBS)
                {
                    strText = strText.Insert(nSelStart, new string(c, 1));
                    ++nSelStart;
                }
                oTextEdit.Text = strText;
                oTextEdit.SelectionStart = nSelStart;
                oTextEdit.SelectionLength = 0;
                oTextEdit.Refresh();
                // Special case exception to being disable control pattern:
                // In order to perform search on arrow navigation keys
                // Only Quickdialer requires this harrasment of events.
                this.m_bProcessTextChange = true;
                this.OnTextChanged(strText, null);
            }
        }

        /// <summary>
        /// Same editing and search rules as the TextEdit overload, applied to a RichTextBox.
        /// </summary>
        internal void FakeKeyPress(RichTextBox oTextEdit, char c)
        {
            bool bBS = (((char)c == 8));
            if (bBS || !char.IsControl(c))
            {
                string strText = oTextEdit.Text;
                int nSelStart = oTextEdit.SelectionStart;
                int nSelLen = oTextEdit.SelectionLength;
                if (nSelLen > 0)
                {
                    strText = strText.Remove(nSelStart, nSelLen);
                }
                else if (bBS && (nSelStart > 0))
                {
                    strText = strText.Remove(nSelStart - 1, 1);
                    --nSelStart;
                }
                if (!bBS)
                {
                    strText = strText.Insert(nSelStart, new string(c, 1));
                    ++nSelStart;
                }
                oTextEdit.Text = strText;
                oTextEdit.SelectionStart = nSelStart;
                oTextEdit.SelectionLength = 0;
                oTextEdit.Refresh();
                // Special case exception to being disable control pattern:
                // In order to perform search on arrow navigation keys
                // Only Quickdialer requires this harrasment of events.                
                this.m_bProcessTextChange = true;
                this.OnTextChanged(strText, null);
            }
        }
        #endregion

        /// <summary>
        /// Order: clearing the redial window turns its presence off, clearing the external list
        /// unhooks it, and turning popup mode off closes and disposes the popup. After that the
        /// message filter and resize handler are detached and the dialer reference is dropped.
        /// Finally the presence subscription is removed and remaining tokens are cancelled.
        /// </summary>
        public void Dispose()
        {
            this.RedialWindow = null;
            this.ExternalMatchWindow = null;
            this.UseMatchWindow = false;
            if (this.m_msgFilter != null)
            {
                this.m_msgFilter.PopupCancel -= new PopupCancelEventHandler(this.MsgFilter_PopupCancel);
                this.m_msgFilter.Dispose();
                this.m_msgFilter = null;
            }
            if (this.m_qd != null)
            {
                if (this.m_qd.Control != null)
                {
                    this.m_qd.Control.Resize -= new EventHandler(this.QuickDialer_Resize);
                }
                this.m_qd = null;
            }
            if (ContactSearch.Instance != null)
            {
                ContactSearch.Instance.OnSearchUpdateEvt -= new ContactSearch.OnSearchUpdateHandler(Instance_OnSearchUpdateEvt);
            }
            this.CancelAllSearchTokens();
        }

        /// <summary>
        /// Raised after each accepted presence update on the thread that raised ContactSearch's
        /// event, not necessarily the UI thread.
        /// </summary>
        public event EventHandler QuickDialerContactUpdated;
    }
}
