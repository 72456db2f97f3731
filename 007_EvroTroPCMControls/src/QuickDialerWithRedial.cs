/*
 * A phone quick-dial text editor built on the DevExpress popup-container editor, with two
 * drop-down surfaces: a match window driven by a QuickDialerLogic instance as the user types, and
 * a redial popup that lists redial history fetched from ContactSearch. Keystrokes go to the redial
 * explorer while the redial popup is visible and to the logic otherwise. Opening the redial popup
 * installs a message filter and starts a redial search whose presence tokens are cancelled again
 * on close. Actions chosen in either surface come back through the Do… methods and leave as the
 * control's public events. The constructor must run before OnCreateControl builds the popup, and
 * later members assume both have run.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

// namespace reference
using EvroTro.PCM.Utils;
using EvroTro.PCM.Contacts;
using EvroTro.Tracing;
using EvroTro.UI;

namespace EvroTro.PCM.Controls
{

    /// <summary>
    /// Quick-dial editor that is also its own IMessageFilter, so it sees application-wide mouse
    /// clicks while the redial popup is open.
    /// </summary>
    public class QuickDialerWithRedial : DevExpress.XtraEditors.PopupContainerEdit, IQuickDialer, IMessageFilter
    {
        #region Constructors/Destructors

        /// <summary>
        /// The logic and the paste hook are only set up outside design mode, so the forwarding
        /// properties below check the logic for null and fall back to defaults.
        /// </summary>
        public QuickDialerWithRedial()
        {
            if (!DesignMode)
            {
                m_qdLogic = new QuickDialerLogic(this);
                m_qdLogic.ShowPresence = true;
                // Pasting into the inner text box sets the logic's ProcessTextChange flag, the
                // same as typing and dropping text do.
                m_tbpa.Paste += TextBoxPromptAdapter_Paste;
                m_qdLogic.QuickDialerContactUpdated += m_qdLogic_QuickDialerContactUpdated;
            }
            InitializeComponent();
        }

        /// <summary>
        /// Re-raises the logic's contact-updated notification with the logic's own sender, not this
        /// control.
        /// </summary>
        void m_qdLogic_QuickDialerContactUpdated(object sender, EventArgs e)
        {
            if (QuickDialerContactUpdated != null)
            {
                QuickDialerContactUpdated(sender, e);
            }
        }

        #endregion

        public event QuickDialerVoiceMailClickEventHandler QuickDialerVoiceMailClick;

        #region Public Methods/Properties

        /// <summary>
        /// Additional properties for the quick dialer
        /// </summary>
        public bool ForceSelection 
        {
            // Both flags are kept by the logic, so without it they read false and writes are
            // dropped.
            get { return ((m_qdLogic != null) && m_qdLogic.ForceSelection); }
            set { if (m_qdLogic != null) m_qdLogic.ForceSelection = value; }
        }
        public bool SelectSingleContacts 
        {
            get { return ((m_qdLogic != null) && m_qdLogic.SelectSingleContacts); }
            set { if (m_qdLogic != null) m_qdLogic.SelectSingleContacts = value; }
        }

        private void TextBoxPromptAdapter_Paste(object sender, EventArgs e)
        {
            if (m_qdLogic != null) m_qdLogic.ProcessTextChange = true;
        }

        /// <summary>
        /// Tears down in dependency order: detach the popup control, dispose both redial windows,
        /// unhook the text box, then unsubscribe from and dispose the logic. Each field is nulled,
        /// so a second call does nothing.
        /// </summary>
        protected virtual void DisposeHelper()
        {
            Properties.PopupControl = null;

            if (m_wndRedialPopup != null)
            {
                m_wndRedialPopup.Dispose();
                m_wndRedialPopup = null;
            }

            if (m_wndRedialExplorer != null)
            {
                m_wndRedialExplorer.Dispose();
                m_wndRedialExplorer = null;
            }

            if (m_tbpa != null)
            {
                // The inner text box handle is released before the adapter is dropped, so it no
                // longer receives that box's messages.
                m_tbpa.ReleaseHandle();
                m_tbpa.Paste -= TextBoxPromptAdapter_Paste;
                m_tbpa = null;
            }

            if (m_qdLogic != null)
            {
                m_qdLogic.QuickDialerContactUpdated -= m_qdLogic_QuickDialerContactUpdated;
                m_qdLogic.Dispose();
                m_qdLogic = null;
            }

        }

        /// <summary>
        /// The redial popup is built here, not in the constructor, so ShowPopup, OnLostFocus,
        /// OnPressButton and the key handlers need this to have run first.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            if (!DesignMode)
            {
                m_wndRedialExplorer.Dock = DockStyle.Fill;
                m_wndRedialExplorer.HotTrack = true;
                // Actions and voice-mail clicks in the redial list close the popup first and are
                // then raised from this control.
                m_wndRedialExplorer.QuickDialerActionEvent += PopupExplorer_QuickDialerActionEvent;
                m_wndRedialExplorer.QuickDialerVoiceMailClick += PopupExplorer_QuickDialerVoiceMailClick;
                // The popup wraps the explorer created in the field initializer; the logic is
                // handed the same explorer as its redial window.
                m_wndRedialPopup = new QuickDialerPopup(m_wndRedialExplorer, "QuickDialer Redial Window");
                m_wndRedialPopup.Opened += RedialPopup_Opened;
                m_wndRedialPopup.Closed += RedialPopup_Closed;

                if (m_qdLogic != null) m_qdLogic.RedialWindow = m_wndRedialExplorer;
                // Standard style lets the user type into the editor instead of only opening the
                // popup.
                Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            }
        }

        /// <summary>
        /// Only string data can be dropped, and only as a copy, and only when the source allows
        /// copying.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(string)))
            {
                e.Effect = e.AllowedEffect & DragDropEffects.Copy;
            }

            base.OnDragOver(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(string)))
            {
                string s = e.Data.GetData(typeof(string)).ToString();

                if (!string.IsNullOrEmpty(s))
                {
                    // The drop counts as user input, so the flag is set before Text changes and
                    // OnTextChanged passes the text to the logic.
                    m_qdLogic.ProcessTextChange = true;
                    Text = s;
                }
            }

            base.OnDragDrop(e);
        }

        /// <summary>
        /// The m_bHasHistoryListener flag makes add and remove idempotent, so the history handler
        /// is never attached twice or detached when absent.
        /// </summary>
        public void AddHistoryListener()
        {
            if (!DesignMode && !m_bHasHistoryListener)
            {
                HistoryStorage.Instance.LegacyRecordAdded += OnHistoryChangedRecord;
                m_bHasHistoryListener = true;
            }
        }

        public void RemoveHistoryListener()
        {
            if (!DesignMode && m_bHasHistoryListener)
            {
                HistoryStorage.Instance.LegacyRecordAdded -= OnHistoryChangedRecord;
                m_bHasHistoryListener = false;
            }
        }

        /// <summary>
        /// The history store can raise this off the UI thread; in that case the same call is posted
        /// back to the control's thread with BeginInvoke.
        /// </summary>
        private void OnHistoryChangedRecord(object sender, HistoryRecord record)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new HistoryStorage.ChangeRecordEventHandler(OnHistoryChangedRecord), new object[]{sender, record});
            }

        }

        private void PopupExplorer_QuickDialerActionEvent(object sender, QuickDialerActionEventArgs e)
        {
            CancelPopup();
            OnQuickDialerActionEvent(e);
        }

        private void PopupExplorer_QuickDialerVoiceMailClick(object sender, QuickDialerVoiceMailClickEventArgs e)
        {
            CancelPopup();
            OnQuickDialerVoiceMailClick(e);
        }

        /// <summary>
        /// Finds the DevExpress inner text box among the child controls and attaches the prompt
        /// adapter to its window handle, so the adapter sees that box's messages, including paste.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (m_tbpa != null)
            {
                DevExpress.XtraEditors.TextBoxMaskBox result = null;
                foreach (Control c in Controls)
                {
                    result = c as DevExpress.XtraEditors.TextBoxMaskBox;
                    if (result != null) break;
                }

                // The handle is only attached when a text box was found and already has a window.
                if (result != null && result.Handle !=  IntPtr.Zero)
                {
                        m_tbpa.AssignHandle(result.Handle);
                }
            }
        }

        /// <summary>
        /// The adapter lets go of the handle before the base class destroys the windows.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (m_tbpa != null)
            {
                m_tbpa.ReleaseHandle();
            }

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// The prompt lives in the adapter; once DisposeHelper has cleared it, reads give an empty
        /// string and writes are ignored.
        /// </summary>
        public string QuickDialerPrompt
        {
            get { return  (m_tbpa != null ? m_tbpa.Prompt : string.Empty); }
            set
            {
                if (m_tbpa != null)
                    m_tbpa.Prompt = value;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Only marks the popup size as stale; ShowPopup recalculates it the next time the
            // redial popup opens.
            m_bResizeRedialer = true;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (m_qdLogic != null)
            {
                // Every text change, including ones this class makes itself, is passed to the
                // logic.
                m_qdLogic.OnTextChanged(Text, null);
            }
        }

        /// <summary>
        /// Popups stay open when focus moved to this control or to the redial popup. For any other
        /// valid window the logic decides. When no valid window has focus, everything closes.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            bool bClosePopups = true;

            IntPtr hFocus = Win32.ActiveWindow;
            if (Win32.IsWindow(hFocus))
            {
                if (hFocus == Handle)
                {
                    bClosePopups = false;
                }
                else if (m_wndRedialPopup.IsHandleCreated && (hFocus == m_wndRedialPopup.Handle))
                {
                    bClosePopups = false;
                }
                else if (m_qdLogic != null)
                {
                    // The logic returns whether the newly focused window should cause the popups
                    // to close.
                    bClosePopups = m_qdLogic.OnLostFocus(hFocus);
                }
            }

            if (bClosePopups)
            {
                CloseRedialWindow();

                if (m_qdLogic != null)
                {
                    m_qdLogic.CloseMatchWindow();
                }

                // With a match window in use, losing focus also clears the typed text.
                if (UseMatchWindow)
                {
                    Text = null;
                }
            }
        }

        /// <summary>
        /// Visibility is read before the base handles the press, so pressing the button while the
        /// redial list is open closes it, giving toggle behaviour.
        /// </summary>
        protected override void OnPressButton(DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs buttonInfo)
        {
            bool bWasOpen = m_wndRedialPopup.Visible;

            base.OnPressButton(buttonInfo);

            if (bWasOpen)
            {
                CloseRedialWindow();
            }
        }

        /// <summary>
        /// After the base popup opens, shows the redial popup below the editor if it is not already
        /// visible, sized and kept on screen.
        /// </summary>
        public override void ShowPopup()
        {
            base.ShowPopup();

            if (!m_wndRedialPopup.Visible)
            {
                ToolStripControlHost host = m_wndRedialPopup.ToolStripControlHost;

                // Size is only recalculated after a resize. Example: a 200-pixel-wide editor gives
                // a 350 x 300 popup; a 500-pixel-wide one gives 500 x 300.
                if (m_bResizeRedialer)
                {
                    m_wndRedialPopup.Size = new Size(Math.Max(Width, 350), 300);
                    m_bResizeRedialer = false;
                }

                // Automatic closing is off, so the popup is closed only by CloseRedialWindow,
                // which the message filter, focus loss and the close overrides call.
                m_wndRedialPopup.AutoClose = false;
                // Requested bounds are the host size plus 8 pixels of height at RedialWndLocation,
                // fitted into the workspace together with any app bar on the owning form.
                Rectangle dropDownBounds = UIUtilities.PlaceInWorkspaceUnionAppBar(new Rectangle(RedialWndLocation, new Size(host.Width, host.Height + 8)), FindForm() as IAppBar);

                // If fitting moved the popup onto the editor itself, it is placed instead in the
                // working area above the editor, ending 12 pixels above its top edge.
                if (!dropDownBounds.Location.Equals(RedialWndLocation))
                {
                    Rectangle bounds = RectangleToScreen(ClientRectangle);
                    if (dropDownBounds.IntersectsWith(bounds))
                    {
                        Rectangle work = Screen.FromPoint(Control.MousePosition).WorkingArea;
                        work.Height = bounds.Top - 12 - work.Top;

                        dropDownBounds = UIUtilities.PlaceInRectangle(dropDownBounds, work);
                    }
                } 

                // The match window is closed first, so only one of the two lists is visible at a
                // time.
                m_qdLogic.CloseMatchWindow();
                m_wndRedialPopup.Show(dropDownBounds.Location);
                m_wndRedialExplorer.BestFitContent();
                m_wndRedialPopup.Refresh();
            }
        }

        /// <summary>
        /// Each close and cancel path of the base popup also closes the redial popup, which the
        /// base class does not manage.
        /// </summary>
        public override void ClosePopup()
        {
            base.ClosePopup();

            CloseRedialWindow();
        }

        protected override void ClosePopup(DevExpress.XtraEditors.PopupCloseMode closeMode)
        {
            base.ClosePopup(closeMode);

            CloseRedialWindow();
        }

        public override void CancelPopup()
        {
            base.CancelPopup();

            CloseRedialWindow();
        }

        /// <summary>
        /// Raises QuickDialerActionEvent from this control; the other On… raisers below follow the
        /// same null-checked pattern.
        /// </summary>
        protected virtual void OnQuickDialerActionEvent(QuickDialerActionEventArgs e)
        {
            if (QuickDialerActionEvent != null)
            {
                QuickDialerActionEvent(this, e);
            }
        }

        protected virtual void OnQuickDialerContactActionEvent(QuickDialerContactActionEventArgs e)
        {
            if (QuickDialerContactActionEvent != null)
            {
                QuickDialerContactActionEvent(this, e);
            }
        }

        protected virtual void OnQuickDialerFilterEvent(QuickDialerFilterEventArgs e)
        {
            if (QuickDialerFilterEvent != null)
            {
                QuickDialerFilterEvent(this, e);
            }
        }

        protected virtual void OnQuickDialerNavigationEvent(QuickDialerNavigationEventArgs e)
        {
            if (QuickDialerNavigationEvent != null)
            {
                QuickDialerNavigationEvent(this, e);
            }
        }

        protected virtual void OnQuickDialerVoiceMailClick(QuickDialerVoiceMailClickEventArgs e)
        {
            if (QuickDialerVoiceMailClick != null)
            {
                QuickDialerVoiceMailClick(this, e);
            }
        }

        //
        // processing keys
        //

        protected override bool IsInputKey(Keys keyData)
        {
            // While either list is open, Return, Escape, Tab and Shift+Tab are claimed as input
            // keys, so the form does not use them for dialog or focus handling and they reach
            // OnKeyDown.
            if (((m_qdLogic != null) && m_qdLogic.ShowingMatchWindow) || m_wndRedialPopup.Visible)
            {
                switch (keyData)
                {
                    case Keys.Return:
                    case Keys.Escape:
                    case Keys.Tab:
                    // Keys.LButton (1) OR Keys.Back (8) equals Keys.Tab (9), so this value is
                    // Shift+Tab.
                    case (Keys.LButton | Keys.Shift | Keys.Back):
                        return true;
                }
            }

            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Routes navigation keys to the redial explorer when its popup is visible and to the logic
        /// otherwise. Tab/Down and Up/Shift+Tab move the item selection, and Left/Right move within
        /// an item.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (m_qdLogic != null)
            {
                switch (e.KeyData)
                {
                    case Keys.Tab:
                    case Keys.Down:
                        // The vertical moves are skipped for the one key that follows a
                        // mouse-wheel scroll of the match window; the flag is reset at the end of
                        // every key-down.
                        if (!m_bSuppressOneKey)
                        {
                            if (m_wndRedialPopup.Visible)
                            {
                                m_wndRedialExplorer.AdvanceItemSelection(true);
                                m_wndRedialExplorer.KeyNavigating = true;
                            }
                            else
                            {
                                // When there is no redial popup, the logic returns the text for
                                // the newly selected item, and it replaces the editor text.
                                Text = m_qdLogic.AdvanceItemSelection(true);
                                m_qdLogic.KeyNavigating = true;
                            }
                        }
                        break;

                    case Keys.Up:
                    case (Keys.LButton | Keys.Back | Keys.Shift):
                        if (!m_bSuppressOneKey)
                        {
                            if (m_wndRedialPopup.Visible)
                            {
                                m_wndRedialExplorer.AdvanceItemSelection(false);
                                m_wndRedialExplorer.KeyNavigating = true;
                            }
                            else
                            {
                                Text = m_qdLogic.AdvanceItemSelection(false);
                                m_qdLogic.KeyNavigating = true;
                            }
                        }
                        break;

                    case Keys.Right:
                        if (m_wndRedialPopup.Visible)
                        {
                            m_wndRedialExplorer.AdvanceItemSubSelection(true);
                            m_wndRedialExplorer.KeyNavigating = true;
                        }
                        else
                        {
                            m_qdLogic.AdvanceItemSubSelection(true);
                            m_qdLogic.KeyNavigating = true;
                        }
                        break;

                    case Keys.Left:
                        if (m_wndRedialPopup.Visible)
                        {
                            m_wndRedialExplorer.AdvanceItemSubSelection(false);
                            m_wndRedialExplorer.KeyNavigating = true;
                        }
                        else
                        {
                            m_qdLogic.AdvanceItemSubSelection(false);
                            m_qdLogic.KeyNavigating = true;
                        }
                        break;

                    // Escape closes the redial list and clears the text, flagged as a user edit so
                    // the logic reacts to the empty text.
                    case Keys.Escape:
                        CloseRedialWindow();

                        m_qdLogic.ProcessTextChange = true;
                        Text = null;
                        break;

                    case Keys.Delete:
                        m_qdLogic.ProcessTextChange = true;
                        break;

                    // Return runs the redial selection when that popup is showing; otherwise the
                    // logic runs its current selection against the typed text.
                    case Keys.Return:
                        if (m_wndRedialPopup.Visible)
                            ExecuteRedialSelection();
                        else
                            m_qdLogic.ExecuteCurrentSelection(Text);
                        break;
                }
            }

            // reset
            m_bSuppressOneKey = false;
        }

        /// <summary>
        /// Key navigation counts only while a key is held; any key-up clears the logic's flag.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (m_qdLogic != null)
            {
                m_qdLogic.KeyNavigating = false;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (m_qdLogic != null)
            {
                // A tab character is not treated as a text edit, because Tab moves through the
                // match window.
                if (e.KeyChar != '\t') // match window tabs between controls
                    m_qdLogic.ProcessTextChange = true;
            }
        }

        /// <summary>
        /// The wheel scrolls the match window only when the base popup is closed, and it arms the
        /// one-key suppression used in OnKeyDown.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (!IsPopupOpen && (m_qdLogic != null) && m_qdLogic.ShowingMatchWindow)
            {
                m_qdLogic.OnMouseWheel(e.Delta < 0);
                m_bSuppressOneKey = true;
            }
        }
        #endregion

        #region Private Methods/Properties

        /// <summary>
        /// The explorer exists from construction, while the popup around it is created in
        /// OnCreateControl.
        /// </summary>
        private QuickDialerExplorer m_wndRedialExplorer = new QuickDialerExplorer();
        private QuickDialerLogic m_qdLogic;
        private QuickDialerPopup m_wndRedialPopup;

        /// <summary>
        /// Presence-tracking tokens from the current redial search; they are cancelled and cleared
        /// when the popup opens again and when it closes.
        /// </summary>
        private List<int> m_SearchTokens = new List<int>();

        /// <summary>
        /// Set by a match-window wheel scroll and cleared after the next key-down, so that key's
        /// vertical navigation is ignored.
        /// </summary>
        private bool m_bSuppressOneKey;
        private bool m_bHasHistoryListener;

        /// <summary>
        /// Adapter for the inner text box handle, used for the prompt and for paste detection.
        /// </summary>
        private TextBoxPromptAdapter m_tbpa = new TextBoxPromptAdapter();
        /// <summary>
        /// Starts true, so the first ShowPopup sizes the redial popup.
        /// </summary>
        private bool m_bResizeRedialer = true;

        /// <summary>
        /// Kept only for the IQuickDialer property; nothing here reads it.
        /// </summary>
        private string m_sTagForSkippingOutdatedRequests;

        /// <summary>
        /// Closing removes the click filter, cancels any pending redial presence updates and turns
        /// off redial presence in the logic.
        /// </summary>
        private void RedialPopup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            Application.RemoveMessageFilter(this);

            if (m_qdLogic != null)
            {
                if (m_SearchTokens.Count > 0)
                {
                    ContactSearch.Instance.CancleQDUpdateEvents(m_SearchTokens.ToArray());
                    m_SearchTokens.Clear();
                }

                m_qdLogic.DisableRedialPresence();
            }
        }

        /// <summary>
        /// Opening adds the click filter, cancels tokens left from an earlier search, and then
        /// starts a fresh redial retrieval whose results arrive in OnRedialContactSearchResult.
        /// </summary>
        private void RedialPopup_Opened(object sender, EventArgs e)
        {
            Application.AddMessageFilter(this);

            if (m_qdLogic != null)
            {
                if (m_SearchTokens.Count > 0)
                {
                    ContactSearch.Instance.CancleQDUpdateEvents(m_SearchTokens.ToArray());
                    m_SearchTokens.Clear();
                }
                ContactSearch.Instance.RetriveRedial(false, OnRedialContactSearchResult);
            }
        }

        /// <summary>
        /// Search callbacks can come from another thread, so they are re-posted to the UI thread
        /// before any field or window is touched.
        /// </summary>
        internal void OnRedialContactSearchResult(List<ContactSearchResult> results)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ContactSearch.OnSearchResultHandler(OnRedialContactSearchResult), new object[] { results });
            }
            else
            {
                foreach (ContactSearchResult result in results)
                {
                    // A token of 0 carries no presence tracking. A token already recorded is
                    // traced as an error but still passed to the logic to enable presence.
                    if (result.SearchToken != 0)
                    {
                        if (!m_SearchTokens.Contains(result.SearchToken))
                        {
                            m_SearchTokens.Add(result.SearchToken);
                        }
                        else 
                        {
                            ShoreTrace.TraceLn("QuickDialerWithRedial:OnRedialContactSearchResult: ERROR duplicate presence traking id found for " + result.SearchToken.ToString());
                        }
                        m_qdLogic.EnableRedialPresence(result.SearchToken);
                    }

                    // Each result's contacts are handed to the explorer, so several results mean
                    // several SetHistory calls in list order; an empty list changes nothing.
                    m_wndRedialExplorer.SetHistory(result.ContactsById, false);
                }
            }
        }

        /// <summary>
        /// Any cancel request, including one from the message filter, only closes the redial popup.
        /// </summary>
        protected virtual void OnCancelPopup(PopupCancelEventArgs e)
        {
            CloseRedialWindow();
        }

        /// <summary>
        /// Safe to call at any time: it does nothing when the popup was never created, has been
        /// disposed or is already hidden.
        /// </summary>
        internal void CloseRedialWindow()
        {
            if ((m_wndRedialPopup != null) && m_wndRedialPopup.Visible)
            {
                m_wndRedialPopup.Close();
            }
        }

        /// <summary>
        /// Screen point at the editor's left edge, 2 pixels below its bottom; for a 20-pixel-high
        /// editor that is client point (0, 22).
        /// </summary>
        public Point RedialWndLocation
        {
            get { return PointToScreen(new Point(0, Height + 2)); }
        }

        public event QuickDialerActionEventHandler QuickDialerActionEvent;

        public event QuickDialerContactActionEventHandler QuickDialerContactActionEvent;

        public event QuickDialerFilterEventHandler QuickDialerFilterEvent;

        public event QuickDialerNavigationEventHandler QuickDialerNavigationEvent;

        public event EventHandler QuickDialerContactUpdated;

        #endregion

        #region IQuickDialer

        /// <summary>
        /// Reads the logic's flag only; redial-explorer navigation is not reflected here.
        /// </summary>
        public bool KeyNavigating
        {
            get { return (m_qdLogic != null && m_qdLogic.KeyNavigating); }
        }

        public Control Control 
        {
            get { return this; }
        }

        public int DefaultMatchWindowHeight
        {
            // Without the logic, reads report 300 and writes are ignored.
            get { return (m_qdLogic != null) ? m_qdLogic.DefaultMatchWindowHeight : 300; }
            set { if (m_qdLogic != null) m_qdLogic.DefaultMatchWindowHeight = value; }
        }

        public bool UseMatchWindow
        {
            get { return m_qdLogic != null && m_qdLogic.UseMatchWindow; }
            set { if (m_qdLogic != null) m_qdLogic.UseMatchWindow = value; }
        }

        public QuickDialerFilter QuickDialerFilter 
        {
            get { return m_qdLogic != null ? m_qdLogic.QuickDialerFilter : QuickDialerFilter.None; }
            set { if (m_qdLogic != null) m_qdLogic.QuickDialerFilter = value;}
        }

        public IQuickDialerListUI ExternalMatchWindow
        {
            get { return m_qdLogic != null ? m_qdLogic.ExternalMatchWindow : null; }
            set { if (m_qdLogic != null) m_qdLogic.ExternalMatchWindow = value; }
        }

        public string TagForSkippingOutdatedRequests
        {
            get { return m_sTagForSkippingOutdatedRequests; }
            set { m_sTagForSkippingOutdatedRequests = value; }
        }

        public Point MatchWndLocation
        {
            // Uses the logic's static placement helper, so it works even when this instance has no
            // logic.
            get { return QuickDialerLogic.GetDefaultMatchWndLocation(this); }
        }

        public void FakeKeyPress(char c)
        {
            if (m_qdLogic != null)
            {
                m_qdLogic.FakeKeyPress(this, c);
            }
        }

        public void Execute()
        {
            if (m_qdLogic != null)
            {
                m_qdLogic.ExecuteCurrentSelection(Text);
            }
        }

        /// <summary>
        /// Reads the action, contact and contact point selected in the redial explorer, but only
        /// while that popup is visible, and closes the popup before raising anything.
        /// </summary>
        internal void ExecuteRedialSelection()
        {
            ContactItem contact = null;
            IContactPoint point = null;
            PCMAction action = PCMAction.None;

            if (m_wndRedialPopup != null && m_wndRedialPopup.Visible && m_wndRedialExplorer != null)
            {
                action = m_wndRedialExplorer.SelectedAction;
                contact = m_wndRedialExplorer.SelectedContact;
                point = m_wndRedialExplorer.SelectedContactPoint;
                CloseRedialWindow();
            }

            if (point != null)
            {
                // A selected point with no explicit action defaults to placing a call.
                if (action == PCMAction.None)
                {
                    action = PCMAction.MakeCall;
                }

                // The action event goes out first and clears the editor text; the contact event
                // follows only when a whole contact, not just a point, was selected.
                DoQuickDialerActionEvent(new QuickDialerActionEventArgs(point, action, (string)null));

                if (contact != null)
                {
                    DoQuickDialerContactActionEvent(new QuickDialerContactActionEventArgs(contact, point, action, null));
                }
            }
        }

        public bool ShowFunctionButtons
        {
            get { return m_qdLogic != null ? m_qdLogic.ShowFunctionButtons : false; }
            set { if (m_qdLogic != null) m_qdLogic.ShowFunctionButtons = value; }
        }
        #endregion

        #region IQuickDialerActionEventSource

        public void DoQuickDialerActionEvent(QuickDialerActionEventArgs e)
        {
            OnQuickDialerActionEvent(e);
            // Every action raised through this path clears the typed text afterwards.
            this.Text = null;
        }

        #endregion

        #region IQuickDialerContactActionEventSource

        public void DoQuickDialerContactActionEvent(QuickDialerContactActionEventArgs e)
        {
            OnQuickDialerContactActionEvent(e);
        }

        #endregion

        #region IQuickDialerFilterEventSource

        public void DoQuickDialerFilterEvent(QuickDialerFilterEventArgs e)
        {
            OnQuickDialerFilterEvent(e);
        }

        #endregion

        #region IQuickDialerNavigationEventSource

        public void DoQuickDialerNavigationEvent(QuickDialerNavigationEventArgs e)
        {
            OnQuickDialerNavigationEvent(e);
        }

        #endregion

        #region IQuickDialerController

        /// <summary>
        /// Called before the match window opens, so the redial popup is not shown at the same time.
        /// </summary>
        public void BeforeShowMatchWindow()
        {
            CloseRedialWindow();
        }

        #endregion

        #region IMessageFilter

        /// <summary>
        /// While the redial popup is visible, a mouse-button press anywhere in the application is
        /// checked against the popup and the editor.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if ((m_wndRedialPopup != null) && m_wndRedialPopup.IsHandleCreated && m_wndRedialPopup.Visible)
            {
                switch ((Win32.WindowsMessages)m.Msg)
                {
                    case Win32.WindowsMessages.NCLBUTTONDOWN:
                    case Win32.WindowsMessages.NCRBUTTONDOWN:
                    case Win32.WindowsMessages.NCMBUTTONDOWN:
                    case Win32.WindowsMessages.LBUTTONDOWN:
                    case Win32.WindowsMessages.RBUTTONDOWN:
                    case Win32.WindowsMessages.MBUTTONDOWN:
                        Rectangle dropDownBounds = m_wndRedialPopup.Bounds;
                        // Clicks inside the popup are left alone; otherwise the popup is cancelled
                        // when the click is outside the editor or lands on one of its child
                        // controls.
                        if (!dropDownBounds.Contains(Cursor.Position))
                        {
                            Point pc = PointToClient(Cursor.Position);
                            Control child = GetChildAtPoint(pc);
                            if (!ClientRectangle.Contains(pc) || (child != null))
                            {
                                 OnCancelPopup(new PopupCancelEventArgs(m_wndRedialPopup, Cursor.Position));
                            }
                        }
                        break;
                }
            }

            // Returns false in all cases, so every message still reaches its target window.
            return false;
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs whether or not disposing is true, so the static history store never keeps a
            // handler pointing at a disposed control.
            RemoveHistoryListener();

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Managed teardown of the popups, the adapter and the logic happens only on an
                // explicit Dispose.
                DisposeHelper();
            }

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AllowDrop = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Designer container; InitializeComponent never assigns it, so Dispose's null check skips
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
