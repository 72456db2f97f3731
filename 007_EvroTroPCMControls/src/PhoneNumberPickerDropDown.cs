/*
 * A DevExpress combo box in which the user types, pastes, drops or picks a phone number. Each
 * entry becomes a nested item that pairs a parsed number with an optional matching contact point
 * and the text to show. Text edits go to a QuickDialerLogic instance that runs a match window.
 * Keys move that window's selection and Return executes it, while the public Do... methods take a
 * chosen contact back into the control and raise the public events. m_item holds the resolved
 * selection and is cleared on every user-driven text change. m_bProcessingPhoneNumber is set
 * around the control's own Text assignments so they neither clear m_item nor start a new search.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraEditors;
using EvroTro.UI;
using EvroTro.PCM.Contacts;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils;

namespace EvroTro.PCM.Controls
{
    /// <summary>
    /// Wraps a ComboBoxEdit and implements IQuickDialer, so it serves as both the drop-down list of
    /// known numbers and the text input that QuickDialerLogic searches on.
    /// </summary>
    public class PhoneNumberPickerDropDown : ComboBoxEdit, IQuickDialer
    {

        /// <summary>
        /// One drop-down entry. It is built from a number, raw text or a contact point, and it
        /// settles its display text and parsed number at construction. A late contact search result
        /// may still change both.
        /// </summary>
        class PhoneNumberPickerDropDownItem 
        {

            /// <summary>
            /// Contact point found for this entry. It stays null when no contact matched or the
            /// text did not parse.
            /// </summary>
            private IContactPoint m_cp;
            private PhoneNumberObject m_pn;
            /// <summary>
            /// Starts empty, so an entry built from a null number shows as a blank line.
            /// </summary>
            private string m_strDisplay = "";

            #region Constructors

            /// <summary>
            /// Looks up a contact for the number, using the filter and fax flag, and registers
            /// OnInitContactSearchResult for search results. On a match, the number is re-parsed
            /// from the contact's own address and the display text comes from the contact. Without
            /// a match, the given number is kept and shown in its displayable form.
            /// </summary>
            internal PhoneNumberPickerDropDownItem(PhoneNumberObject pn, QuickDialerFilter eFilter, bool bSkipFax)
            {
                m_cp = PhoneNumberPickerLogic.ContactPointFromPhoneNumber(pn, eFilter, bSkipFax, OnInitContactSearchResult);
                if (m_cp != null)
                {
                    m_pn = PhoneNumberObject.ParsePhoneNumber(m_cp.Address);
                    m_strDisplay = PhoneNumberPickerLogic.DisplayTextFromContactPoint(m_cp);
                }
                else
                {
                    m_pn = pn;
                    if (m_pn != null)
                    {
                        m_strDisplay = m_pn.Displayable;
                    }
                }
            }

            /// <summary>
            /// Builds an entry from free text. If the text does not parse, no contact lookup is
            /// made, PhoneNumber stays null and the raw text is shown unchanged. OnLostFocus relies
            /// on this to keep unparseable input as typed.
            /// </summary>
            internal PhoneNumberPickerDropDownItem(string s, QuickDialerFilter eFilter, bool bSkipFax)
            {
                m_pn = PhoneNumberObject.ParsePhoneNumber(s);
                if (m_pn != null)
                {
                    m_cp = PhoneNumberPickerLogic.ContactPointFromPhoneNumber(m_pn, eFilter, bSkipFax, OnInitContactSearchResult);
                    if (m_cp != null)
                    {
                        m_pn = PhoneNumberObject.ParsePhoneNumber(m_cp.Address);
                        m_strDisplay = PhoneNumberPickerLogic.DisplayTextFromContactPoint(m_cp);
                    }
                    else
                    {
                        m_strDisplay = m_pn.Displayable;
                    }
                }
                else
                {
                    m_strDisplay = s;
                }
            }
            /// <summary>
            /// Flattens every contact of every search result into one list. The order follows the
            /// results first and then each result's ContactsById enumeration. results must not be
            /// null, but an empty list or empty dictionaries simply give an empty list.
            /// </summary>
            List<ContactItem> getContactFromResult(List<ContactSearchResult> results)
            {
                List<ContactItem> ContactList = new List<ContactItem>();

                if (results.Count > 0)
                {                    
                    foreach (ContactSearchResult result in results)
                    {
                        Dictionary<string, ContactItem> dictContactById = result.ContactsById;

                        if (dictContactById.Count > 0)
                        {
                            foreach (string str in dictContactById.Keys)
                            {
                                ContactItem contact = dictContactById[str];                                 
                                ContactList.Add(contact);
                             
                            }
                        }
                    }
                }

                return ContactList;
            }

            /// <summary>
            /// Callback for contact search results. When at least one contact is found, the first
            /// contact's default contact point replaces the number and display text. m_cp is left
            /// as it was. With no contacts, the entry keeps its current values.
            /// </summary>
            internal void OnInitContactSearchResult(List<ContactSearchResult> results)
            {

                List<ContactItem> ContactList = getContactFromResult(results);                
                if (ContactList.Count > 0) 
                {
                    m_pn = PhoneNumberObject.ParsePhoneNumber(ContactList[0].DefaultContactPoint.Address);
                    m_strDisplay = PhoneNumberPickerLogic.DisplayTextFromContactPoint(ContactList[0]);
                }
            }

            /// <summary>
            /// cp must not be null, because its Address is read straight away. This is the form
            /// used when the match window hands back a chosen contact.
            /// </summary>
            internal PhoneNumberPickerDropDownItem(IContactPoint cp)
            {
                m_cp = cp;
                m_pn = PhoneNumberObject.ParsePhoneNumber(m_cp.Address);
                m_strDisplay = PhoneNumberPickerLogic.DisplayTextFromContactPoint(m_cp);
            }

            #endregion

            #region Properties


            internal PhoneNumberObject PhoneNumber
            {
                get { return m_pn; }
            }

            internal IContactPoint ContactPoint
            {
                get { return m_cp; }
            }

            #endregion

            #region Public methods

            /// <summary>
            /// The combo box shows entries through ToString. OnLostFocus also compares the
            /// control's Text with this value to find which entry was picked.
            /// </summary>
            public override string ToString()
            {
                return m_strDisplay;
            }

            /// <summary>
            /// Entries with a number hash by that number. Entries without one fall back to the
            /// default object hash.
            /// </summary>
            public override int GetHashCode()
            {
                if (m_pn != null)
                {
                    return m_pn.GetHashCode();
                }
                else
                {
                    return base.GetHashCode();
                }
            }

            #endregion

        }

        #region Private fields

        /// <summary>
        /// Null in design mode and after disposal. Most members check for this before forwarding to
        /// it.
        /// </summary>
        private QuickDialerLogic m_qdLogic = null;
        private IContainer components;
        /// <summary>
        /// Current resolved selection. It is set from a list pick, a match window action or focus
        /// loss, and cleared whenever the user changes the text.
        /// </summary>
        private PhoneNumberPickerDropDownItem m_item = null;
        /// <summary>
        /// Set while the control assigns Text or rebuilds its items itself. OnTextChanged then
        /// skips clearing m_item and skips notifying the logic.
        /// </summary>
        private bool m_bProcessingPhoneNumber = false;
        /// <summary>
        /// When true, the next Up or Down key does not move the match selection. OnKeyDown resets
        /// it after every key.
        /// </summary>
        private bool m_bSuppressOneKey = false;
        private UInt32 m_uMaxDropDownNumbers = 0;
        /// <summary>
        /// Hooks the inner edit box's window to show a prompt and report pastes. It is attached in
        /// OnHandleCreated.
        /// </summary>
        private TextBoxPromptAdapter m_tbpa = new TextBoxPromptAdapter();
        /// <summary>
        /// Passed with every text change to the logic's OnTextChanged.
        /// </summary>
        private string m_sTagForSkippingOutdatedRequests = null;

        #endregion

        #region Constructor

        public PhoneNumberPickerDropDown()
        {
            // The logic and the paste hook are created only outside design mode. Every later null
            // check on m_qdLogic covers this case.
            if (!DesignMode)
            {
                m_qdLogic = new QuickDialerLogic(this);
                m_qdLogic.ShowFunctionButtons = false;
                m_tbpa.Paste += new EventHandler(TextBoxPromptAdapter_Paste);
            }
            // InitializeComponent turns on AllowDrop, which lets OnDragOver and OnDragDrop receive
            // dropped text.
            InitializeComponent();
            // AutoComplete is turned off, leaving text completion to the quick dialer logic rather
            // than the combo box's item list.
            Properties.AutoComplete = false;
        }

        /// <summary>
        /// A paste sets ProcessTextChange so the logic treats the resulting text change as user
        /// input, just as OnKeyPress does for typed characters.
        /// </summary>
        private void TextBoxPromptAdapter_Paste(object sender, EventArgs e)
        {
            if (m_qdLogic != null)
            {
                m_qdLogic.ProcessTextChange = true;
            }
        }

        #endregion

        #region IDisposable implementation

        private void ClearItem()
        {
            m_item = null;
        }

        /// <summary>
        /// Drops the item, disposes the logic, then detaches the prompt adapter from its window and
        /// unhooks the paste handler. Each field is nulled so the null checks elsewhere see the
        /// control as torn down.
        /// </summary>
        protected virtual void DisposeHelper()
        {
            ClearItem();

            if (m_qdLogic != null)
            {
                m_qdLogic.Dispose();
                m_qdLogic = null;
            }

            if (m_tbpa != null)
            {
                m_tbpa.ReleaseHandle();
                m_tbpa.Paste -= new EventHandler(TextBoxPromptAdapter_Paste);
                m_tbpa = null;
            }
        }

        #endregion

        #region Win32 message handling

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            //
            // This is for setting the prompt in this PhoneNumberPickerDropDown.
            //
            if (m_tbpa != null)
            {
                // Only the first TextBoxMaskBox child is used. If none exists yet, or its handle
                // is zero, no prompt is attached for this handle.
                TextBoxMaskBox tbmb = null;

                //
                // We don't know in which order the OnHandleCreated() events are fired, so
                // I loop through all children controls to find the TextBoxMaskBox here.
                //
                foreach (Control c in this.Controls)
                {
                    tbmb = c as TextBoxMaskBox;

                    if (tbmb != null)
                    {
                        break;
                    }
                }


                if (tbmb != null && tbmb.Handle != IntPtr.Zero)
                {
                    m_tbpa.AssignHandle(tbmb.Handle);
                }
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The adapter is released before the base class destroys the handle, so it no longer
            // holds a window that is going away.
            if (m_tbpa != null)
            {
                m_tbpa.ReleaseHandle();
            }

            base.OnHandleDestroyed(e);
        }

        #endregion

        #region IQuickDialer specific Properties and Methods

        /// <summary>
        /// Reads and writes go to the prompt adapter. After disposal, reads return an empty string
        /// and writes are ignored.
        /// </summary>
        public String QuickDialerPrompt
        {
            get
            {
                if (m_tbpa != null)
                {
                    return m_tbpa.Prompt;
                }
                else
                {
                    return String.Empty;
                }
            }

            set
            {
                if (m_tbpa != null)
                {
                    m_tbpa.Prompt = value;
                }
            }
        }

        /// <summary>
        /// Stored only. Assigning the same value changes nothing.
        /// </summary>
        public UInt32 MaxDropDownNumbers
        {
            get
            {
                return m_uMaxDropDownNumbers;
            }

            set
            {
                if (m_uMaxDropDownNumbers != value)
                {
                    m_uMaxDropDownNumbers = value;
                }
            }
        }

        /// <summary>
        /// Phone number(s) in the control, last one firstly.
        /// </summary>
        public PhoneNumberObject[] GetPhoneNumbers()
        {
            // Collects the number of every list entry that has one, in list order, then moves the
            // selected number to the front. Example: entries A, B, C with B selected give B, A, C.
            // Remove uses the number type's equality, so a selected number that matches no entry
            // is still inserted and the array becomes one longer.
            PhoneNumberPickerDropDownItem ppddi = null;
            List<PhoneNumberObject> listPo = new List<PhoneNumberObject>();

            foreach (Object o in this.Properties.Items)
            {
                ppddi = o as PhoneNumberPickerDropDownItem;

                if (ppddi != null && ppddi.PhoneNumber != null)
                {
                    listPo.Add(ppddi.PhoneNumber);
                }
            }

            PhoneNumberObject po = GetSelectedPhoneNumber();

            if (po != null)
            {
                listPo.Remove(po);
                listPo.Insert(0, po);
            }

            return listPo.ToArray();
        }

        /// <summary>
        /// Get the selected phone number.
        /// </summary>
        public PhoneNumberObject GetSelectedPhoneNumber()
        {
            // Tries three sources in turn: the resolved m_item, then the combo box's selected
            // entry, then a parse of the current text. The result is null only when all three give
            // nothing.
            PhoneNumberObject po = null;

            //
            // Try to get the item first.
            //
            if (m_item != null)
            {
                po = m_item.PhoneNumber;
            }

            if (po == null)
            {
                //
                // If the item is null, try to see if there is selected item in the combo box list.
                //
                PhoneNumberPickerDropDownItem ppddi = this.SelectedItem as PhoneNumberPickerDropDownItem;

                if (ppddi != null)
                {
                    po = ppddi.PhoneNumber;
                }
            }

            if (po == null)
            {
                //
                //  Try to parse what's in the text box when none of the above applies.
                //
                po = PhoneNumberObject.ParsePhoneNumber(this.Text);
            }

            return po;
        }

        /// <summary>
        /// Set the phone numbers for editing and selection.
        /// </summary>
        public void SetPhoneNumbers(PhoneNumberObject[] numbers, bool bSelectFirstItem)
        {
            // The guard flag keeps the Clear and the SelectedIndex changes from clearing m_item or
            // sending searches to the logic. The finally block resets the flag even if an entry
            // constructor throws.
            try
            {
                m_bProcessingPhoneNumber = true;

                this.Properties.Items.Clear();

                if (numbers != null)
                {
                    foreach (PhoneNumberObject po in numbers)
                    {
                        // Each entry may run a contact lookup, so building the list can change how
                        // each number is displayed.
                        this.Properties.Items.Add(new PhoneNumberPickerDropDownItem(po, m_qdLogic.QuickDialerFilter, false));
                    }

                    if (bSelectFirstItem)
                    {
                        // After selecting the first entry, m_item is taken from the selection so
                        // GetSelectedPhoneNumber returns it directly.
                        this.SelectedIndex = 0;

                        ClearItem();

                        m_item = this.SelectedItem as PhoneNumberPickerDropDownItem;
                    }
                    else
                    {
                        // With bSelectFirstItem false, nothing is selected, while the entries stay
                        // available in the drop-down.
                        this.SelectedIndex = -1;
                    }
                }
            }
            finally
            {
                m_bProcessingPhoneNumber = false;
            }
        }

        #endregion

        #region Event overrides

        /// <summary>
        /// Runs only for user-driven changes. It discards the resolved item, because the text no
        /// longer matches it, and passes the new text with the request tag to the logic.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (!m_bProcessingPhoneNumber)
            {
                ClearItem();

                if (m_qdLogic != null)
                {
                    m_qdLogic.OnTextChanged(this.Text, m_sTagForSkippingOutdatedRequests);
                }
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            bool bCloseMatchWindow = true;
            // If the newly active window is this control's own handle, focus only moved inside the
            // control and the match window stays open. For any other window, the logic decides.
            IntPtr hWnd = Win32.ActiveWindow;

            if (Win32.IsWindow(hWnd))
            {
                if (hWnd == Handle)
                {
                    //
                    // Focus has been taken by the child of this PhoneNumberPickerDropDown.
                    //
                    bCloseMatchWindow = false;
                }
                else if (m_qdLogic != null)
                {
                    bCloseMatchWindow = m_qdLogic.OnLostFocus(hWnd);
                }
            }

            //
            // Close the match window if there is one.
            //
            if (bCloseMatchWindow && m_qdLogic != null)
            {
                m_qdLogic.CloseMatchWindow();
            }

            // Falls back to the list when there is no item or the item has no contact point. The
            // first entry whose display text equals Text exactly becomes m_item, even if that
            // entry has no contact either.
            if (m_item == null || m_item.ContactPoint == null)
            {
                //
                // If we do not have a valid item now, try to parse what's inside the 
                //  combo box. The menu item may have been clicked from the drop-down menu.
                // 
                foreach (Object o in this.Properties.Items)
                {
                    if (o.ToString().Equals(this.Text))
                    {
                        ClearItem();

                        m_item = o as PhoneNumberPickerDropDownItem;

                        break;
                    }
                }
            }

            // Still runs when the list match found an entry without a contact point, so that entry
            // is replaced by a fresh parse of the text. The new item is kept even if the text does
            // not parse. Text is rewritten to its display form only when a number was parsed.
            if ((m_item == null || m_item.ContactPoint == null) && m_qdLogic != null)
            {
                //
                // If we do not have a valid item now, try to parse what's inside the 
                //  combo box. The match window may do its job too slow and the combo box
                //  loses focus already.
                // 
                ClearItem();

                m_item = new PhoneNumberPickerDropDownItem(Text, m_qdLogic.QuickDialerFilter, false);

                if (m_item.PhoneNumber != null)
                {
                    try
                    {
                        m_bProcessingPhoneNumber = true;
                        //
                        // Force a "cleanup" on what's displayed by replacing the text.
                        //
                        Text = m_item.ToString();
                    }
                    finally
                    {
                        m_bProcessingPhoneNumber = false;
                    }
                }
            }
        }

        public event QuickDialerActionEventHandler QuickDialerActionEvent;

        /// <summary>
        /// Each raiser invokes its event only when it has subscribers.
        /// </summary>
        protected virtual void OnQuickDialerActionEvent(QuickDialerActionEventArgs e)
        {
            if (QuickDialerActionEvent != null)
            {
                QuickDialerActionEvent(this, e);
            }
        }

        public event QuickDialerContactActionEventHandler QuickDialerContactActionEvent;

        protected virtual void OnQuickDialerContactActionEvent(QuickDialerContactActionEventArgs e)
        {
            if (QuickDialerContactActionEvent != null)
            {
                QuickDialerContactActionEvent(this, e);
            }
        }

        public event QuickDialerFilterEventHandler QuickDialerFilterEvent;

        protected virtual void OnQuickDialerFilterEvent(QuickDialerFilterEventArgs e)
        {
            if (QuickDialerFilterEvent != null)
            {
                QuickDialerFilterEvent(this, e);
            }
        }

        public event QuickDialerNavigationEventHandler QuickDialerNavigationEvent;

        protected virtual void OnQuickDialerNavigationEvent(QuickDialerNavigationEventArgs e)
        {
            if (QuickDialerNavigationEvent != null)
            {
                QuickDialerNavigationEvent(this, e);
            }
        }

        #endregion

        #region Key in/3rd party event handling

        protected override bool IsInputKey(Keys keyData)
        {
            // While the match window is showing, the arrow keys, Escape, Return, Tab and Shift+Tab
            // count as input keys. They then reach OnKeyDown for navigation instead of moving
            // focus or being taken by the form.
            if (m_qdLogic != null)
            {
                if (m_qdLogic.ShowingMatchWindow)
                {
                    switch (keyData)
                    {
                        case Keys.Up:
                        case Keys.Down:
                        case Keys.Right:
                        case Keys.Left:
                        case Keys.Escape:
                        case Keys.Return:
                        case Keys.Tab:
                        case Keys.Shift | Keys.Tab:
                            {
                                return true;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }

            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (m_qdLogic != null)
            {
                // KeyData includes modifiers, so Shift+Down or Ctrl+Return match no case and are
                // ignored here.
                switch (e.KeyData)
                {
                    case Keys.Down:
                        {
                            if (!m_bSuppressOneKey)
                            {
                                try
                                {
                                    // The guard flag makes the Text set to the logic's next or
                                    // previous match a display change only. It does not clear
                                    // m_item or start a new search.
                                    m_bProcessingPhoneNumber = true;
                                    Text = m_qdLogic.AdvanceItemSelection(true);
                                    // Marks keyboard navigation as active until OnKeyUp clears it.
                                    m_qdLogic.KeyNavigating = true;
                                }
                                finally
                                {
                                    m_bProcessingPhoneNumber = false;
                                }
                            }
                            break;
                        }
                    case Keys.Up:
                        {
                            if (!m_bSuppressOneKey)
                            {
                                try
                                {
                                    m_bProcessingPhoneNumber = true;
                                    Text = m_qdLogic.AdvanceItemSelection(false);
                                    m_qdLogic.KeyNavigating = true;
                                }
                                finally
                                {
                                    m_bProcessingPhoneNumber = false;
                                }
                            }

                            break;
                        }
                    case Keys.Right:
                        {
                            m_qdLogic.AdvanceItemSubSelection(true);
                            m_qdLogic.KeyNavigating = true;
                            break;
                        }
                    case Keys.Left:
                        {
                            m_qdLogic.AdvanceItemSubSelection(false);
                            m_qdLogic.KeyNavigating = true;
                            break;
                        }
                    case Keys.Escape:
                        {
                            // Unlike Up and Down, clearing the text on Escape is not guarded. It
                            // goes through OnTextChanged, which clears m_item and tells the logic,
                            // and that change is flagged as one to process.
                            m_qdLogic.ProcessTextChange = true;
                            Text = null;
                            break;
                        }
                    case Keys.Delete:
                        {
                            m_qdLogic.ProcessTextChange = true;
                            break;
                        }
                    case Keys.Return:
                        {
                            // Executes the current match window selection, passing the current
                            // text.
                            m_qdLogic.ExecuteCurrentSelection(Text);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            // Reset after every key, handled or not, so a suppression set earlier affects only one
            // key press.
            m_bSuppressOneKey = false;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (m_qdLogic != null)
            {
                // Ends keyboard navigation when any key is released.
                m_qdLogic.KeyNavigating = false;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (m_qdLogic != null)
            {
                // Flags the logic to process the text change that the typed character will cause.
                m_qdLogic.ProcessTextChange = true;
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(String)))
            {
                // Only string data is accepted, and only as a copy. If the source does not allow
                // copying, the effect becomes None. Other data leaves the effect as the base class
                // set it.
                e.Effect = e.AllowedEffect & DragDropEffects.Copy;
            }

            base.OnDragOver(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(String)))
            {
                string sData = e.Data.GetData(typeof(String)).ToString();

                // Non-empty dropped text replaces the content. Because the change is flagged as
                // one to process, the logic searches on it as if typed.
                if (!String.IsNullOrEmpty(sData))
                {
                    m_qdLogic.ProcessTextChange = true;

                    Text = sData;
                }
            }

            base.OnDragDrop(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
        }

        #endregion

        #region Interface implementation

        public bool KeyNavigating
        {
            get
            {
                // Each interface property reports a default when no logic exists: false, 300,
                // QuickDialerFilter.Invalid or null. Its setter is then ignored.
                return (m_qdLogic != null) && m_qdLogic.KeyNavigating;
            }
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public int DefaultMatchWindowHeight
        {
            get
            {
                if (m_qdLogic != null)
                {
                    return m_qdLogic.DefaultMatchWindowHeight;
                }
                else
                {
                    return 300;
                }
            }

            set
            {
                if (m_qdLogic != null)
                {
                    m_qdLogic.DefaultMatchWindowHeight = value;
                }
            }
        }

        public bool SelectSingleContacts
        {

            get
            {
                return (m_qdLogic != null) && m_qdLogic.SelectSingleContacts;
            }

            set
            {
                if (m_qdLogic != null)
                {
                    m_qdLogic.SelectSingleContacts = value;
                }
            }
        }

        public bool UseMatchWindow
        {
            get
            {
                return (m_qdLogic != null) && m_qdLogic.UseMatchWindow;
            }

            set
            {
                if (m_qdLogic != null)
                {
                    m_qdLogic.UseMatchWindow = value;
                }
            }
        }

        public QuickDialerFilter QuickDialerFilter
        {
            get
            {
                if (m_qdLogic != null)
                {
                    return m_qdLogic.QuickDialerFilter;
                }
                else
                {
                    return QuickDialerFilter.Invalid;
                }
            }

            set
            {
                if (m_qdLogic != null)
                {
                    m_qdLogic.QuickDialerFilter = value;
                }
            }
        }

        public IQuickDialerListUI ExternalMatchWindow
        {
            get
            {
                if (m_qdLogic != null)
                {
                    return m_qdLogic.ExternalMatchWindow;
                }
                else
                {
                    return null;
                }
            }

            set
            {
                if (m_qdLogic != null)
                {
                    m_qdLogic.ExternalMatchWindow = value;
                }
            }
        }

        public string TagForSkippingOutdatedRequests
        {
            get
            {
                // Stored here and sent with each user text change in OnTextChanged.
                return m_sTagForSkippingOutdatedRequests;
            }

            set
            {
                m_sTagForSkippingOutdatedRequests = value;
            }
        }

        public Point MatchWndLocation
        {
            // Worked out anew by the logic's static helper on each read, from this control's
            // current position.
            get{ return QuickDialerLogic.GetDefaultMatchWndLocation(this); }
        }

        public void FakeKeyPress(char c)
        {
            // Sends the character to the logic together with this control, so it is handled as if
            // typed here.
            if (m_qdLogic != null)
            {
                m_qdLogic.FakeKeyPress(this, c);
            }
        }

        public void Execute()
        {
            if (m_qdLogic != null)
            {
                // Does the same as pressing Return.
                m_qdLogic.ExecuteCurrentSelection(Text);
            }
        }

        public void DoQuickDialerActionEvent(QuickDialerActionEventArgs e)
        {
            // Resolves the chosen contact point into m_item and shows its display text. The guard
            // flag stops OnTextChanged from clearing the new item. e.ContactPoint must not be
            // null, since the item constructor reads its address.
            try
            {
                m_bProcessingPhoneNumber = true;
                ClearItem();

                m_item = new PhoneNumberPickerDropDownItem(e.ContactPoint);

                Text = m_item.ToString();
            }
            finally
            {
                m_bProcessingPhoneNumber = false;
            }

            // Raised only after the guard flag is reset, so handlers that set Text are treated as
            // ordinary edits.
            OnQuickDialerActionEvent(e);
        }

        public void DoQuickDialerContactActionEvent(QuickDialerContactActionEventArgs e)
        {
            OnQuickDialerContactActionEvent(e);
        }

        public void DoQuickDialerFilterEvent(QuickDialerFilterEventArgs e)
        {
            OnQuickDialerFilterEvent(e);
        }

        public void DoQuickDialerNavigationEvent(QuickDialerNavigationEventArgs e)
        {
            OnQuickDialerNavigationEvent(e);
        }

        public void BeforeShowMatchWindow()
        {
        }

        #endregion

        #region Dispose, by VS

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup, including DisposeHelper, runs only on explicit disposal, not from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                DisposeHelper();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PhoneNumberPickerDropDown
            // 
            this.AllowDrop = true;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
