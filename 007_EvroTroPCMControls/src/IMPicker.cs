/*
 * Turns a masked text editor into a contact picker. Typed, pasted or dropped text is handed to
 * QuickDialerLogic, which searches contacts and shows a match list. Choosing an entry comes back
 * through DoQuickDialerActionEvent, which stores the chosen contact point and fills the box with
 * its display text. GetIMAddress and GetContactName then return that contact point's address or
 * name, or the raw text if nothing was picked. m_bProcessingPhoneNumber is raised around internal
 * Text assignments, so OnTextChanged neither clears the chosen contact nor starts a new search. A
 * TextBoxPromptAdapter on the inner edit box's handle supplies the prompt and paste notice.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Resources = EvroTro.PCM.Controls.Properties.Resources;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;

using EvroTro.UI;
using EvroTro.PCM.Utils;
using EvroTro.PCM.Contacts;

namespace EvroTro.PCM.Controls
{
    public partial class IMPicker : DevExpress.XtraEditors.TextEdit, IQuickDialer
    {
        /// <summary>
        /// Created along with the object but attached to the inner edit window only in
        /// OnHandleCreated. DisposeHelper sets it to null, which is why the members that use it
        /// check for null first.
        /// </summary>
        private TextBoxPromptAdapter m_tbpa = new TextBoxPromptAdapter();
        /// <summary>
        /// Null after DisposeHelper. Most members check for it and fall back to a default such as
        /// 300, false, null or NoFilter.
        /// </summary>
        private QuickDialerLogic m_qdLogic;
        /// <summary>
        /// The contact point picked from the match list. Any user text change clears it, so the
        /// address and name getters fall back to the typed text.
        /// </summary>
        private IContactPoint m_cp;

        /// <summary>
        /// This member is used to skip processing the TextChanged 
        /// event when the source of the change is an internal one (vs. changes done by user)
        /// </summary>
        private bool m_bProcessingPhoneNumber;

        private bool m_bAddContactMode;

        /// <summary>
        /// This member is used to support searching contacts in a different thread. Currently its usage is also related to 
        /// searching the contacts but it could be used for any other purpose. The way it is used is the following one:
        /// -It is set to a unique GUID string and then a search for contacts is done including the TAG on it.
        /// -The result is checked when it arrives and if it is not the GUID string it is assumed its search part is obsolete and it is ignored
        /// </summary>
        private string m_sTagForSkippingOutdatedRequests;

        public IMPicker()
        {
            if (!this.DesignMode)
            {
                // Created before InitializeComponent, and given this control so the logic can
                // reach back into it.
                m_qdLogic = new QuickDialerLogic(this);
                // Function buttons are not supported for this class
                m_qdLogic.ShowFunctionButtons = false;
                
                // our new adapter
                m_tbpa.Paste += new EventHandler(TextBoxPromptAdapter_Paste);
            }

            InitializeComponent();
        }

        public bool AllowNewContactOption
        {
            get
            {
                return m_qdLogic.AllowNewContactOption;
            }
            set
            {
                m_qdLogic.AllowNewContactOption = value;
            }
        }

        /// <summary>
        /// Sets the same flag that OnKeyPress sets, so pasted text is searched on as if it had been
        /// typed.
        /// </summary>
        private void TextBoxPromptAdapter_Paste(object sender, EventArgs e)
        {
            if (this.m_qdLogic != null)
            {
                this.m_qdLogic.ProcessTextChange = true;
            }
        }

        /// <summary>
        /// Called from Dispose(true). It disposes the logic and detaches the adapter from both the
        /// window and the Paste handler. Both fields are then nulled, so later handle events and
        /// most members do nothing.
        /// </summary>
        protected virtual void DisposeHelper()
        {
            if (this.m_qdLogic != null)
            {
                this.m_qdLogic.Dispose();
                this.m_qdLogic = null;
            }
            if (this.m_tbpa != null)
            {
                this.m_tbpa.ReleaseHandle();

                // our new adapter
                this.m_tbpa.Paste -= new EventHandler(TextBoxPromptAdapter_Paste);

                this.m_tbpa = null;
            }
        }

        /// <summary>
        /// The editor does its editing in a child TextBoxMaskBox. The first such child in Controls
        /// is the window the adapter attaches to, so the prompt and paste hooks act on the real
        /// edit window rather than on the outer control.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (this.m_tbpa != null)
            {
                TextBoxMaskBox text = null;
                foreach (Control c in this.Controls)
                {
                    text = c as TextBoxMaskBox;
                    if (text != null)
                    {
                        break;
                    }
                }
                // Nothing is attached if no such child exists. Reading Handle creates the child's
                // handle if it doesn't have one yet.
                if (text != null && text.Handle != IntPtr.Zero)
                {
                    this.m_tbpa.AssignHandle(text.Handle);
                }
            }
        }

        /// <summary>
        /// Releases before the base handling, so the adapter never holds a destroyed window.
        /// OnHandleCreated attaches it again if the handle is recreated.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (this.m_tbpa != null)
            {
                this.m_tbpa.ReleaseHandle();
            }
            base.OnHandleDestroyed(e);
        }
        public string QuickDialerPrompt
        {
            get
            {
                if (this.m_tbpa != null)
                {
                    return this.m_tbpa.Prompt;
                }
                return string.Empty;
            }
            set
            {
                if (this.m_tbpa != null)
                {
                    this.m_tbpa.Prompt = value;
                }
            }
        }

        /// <summary>
        /// If the user typed or dropped text instead of picking an entry, the text itself is
        /// returned as the address.
        /// </summary>
        public string GetIMAddress()
        {
            if (this.m_cp != null)
            {
                return this.m_cp.Address;
            }

            return this.Text;
        }

        public string GetContactName()
        {
            if (this.m_cp != null)
            {
                return this.m_cp.Name;
            }

            return this.Text;
        }

        #region Private methods
        /// <summary>
        /// Called by ContactSearch to pass the results of the search
        /// </summary>
        /// <param name="results">Matching results or null</param>
        internal void OnInitContactSearchResult(List<ContactSearchResult> results)
        {
            // Search results can arrive on another thread. This re-queues the call on the
            // control's UI thread with BeginInvoke and returns at once.
            if (InvokeRequired)
            {
                BeginInvoke(new ContactSearch.OnSearchResultHandler(this.OnInitContactSearchResult), new Object[] { results });
                return;
            }
        }
        #endregion // Private methods

        /// <summary>
        /// User edits clear the picked contact and pass the new text to the logic. Assignments made
        /// while m_bProcessingPhoneNumber is set are skipped, so a selected entry's display text
        /// neither clears m_cp nor triggers a new search.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!this.m_bProcessingPhoneNumber)
            {
                this.m_cp = null;
               
                if (this.m_qdLogic != null)
                {
                    this.m_qdLogic.OnTextChanged(this.Text, null);
                }
            }
        }
        

        #region Focus management

        /// <summary>
        /// The list stays open if the active window is still this control, or if
        /// QuickDialerLogic.OnLostFocus returns false for the new active window. It is closed in
        /// every other case, including when the active handle is not a valid window.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            bool bCloseWindow = true;
            IntPtr hwndActive = Win32.ActiveWindow;
            if (Win32.IsWindow(hwndActive))
            {
                if (hwndActive == this.Handle)
                {
                    // we still have focus
                    bCloseWindow = false;
                }
                else if (this.m_qdLogic != null)
                {
                    bCloseWindow = this.m_qdLogic.OnLostFocus(hwndActive);
                }
            }

            if (bCloseWindow && this.m_qdLogic != null)
            {
                this.m_qdLogic.CloseMatchWindow();
            }
        }


        #endregion // Focus management

        /// <summary>
        /// Each On* method raises its event only when a handler is attached. The public Do* methods
        /// further down call them.
        /// </summary>
        protected virtual void OnQuickDialerActionEvent(QuickDialerActionEventArgs e)
        {
            if (QuickDialerActionEvent != null)
            {
                QuickDialerActionEvent(this, e);
            }
        }

        protected virtual void OnQuickDialerContactActionEvent(
            QuickDialerContactActionEventArgs e)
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

        /// <summary>
        /// While the match list is showing, Enter and Escape are claimed as input keys, so they
        /// reach OnKeyDown instead of the form's default buttons. Tab and Shift+Tab run the current
        /// selection here and then fall through to the base result, so normal Tab handling still
        /// applies.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (m_qdLogic != null && m_qdLogic.ShowingMatchWindow)
            {
                switch (keyData)
                {
                    case Keys.Tab:
                    case Keys.Shift | Keys.Tab:
                        // Execute the current item in the MatchWindow
                        this.m_qdLogic.ExecuteCurrentSelection(this.Text);
                        break;

                    case Keys.Enter:
                    case Keys.Escape:
                        return true;
                }
            }

            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (m_qdLogic != null)
            {
                switch (e.KeyData)
                {
                    // Down and Up move the list selection and put the selected entry's text in the
                    // box. The flag stops that assignment from counting as typing, and the finally
                    // block resets it even if the logic throws.
                    case Keys.Down:
                        try
                        {
                            this.m_bProcessingPhoneNumber = true;
                            this.Text = this.m_qdLogic.AdvanceItemSelection(true);
                            this.m_qdLogic.KeyNavigating = true;
                        }
                        finally
                        {
                            this.m_bProcessingPhoneNumber = false;
                        }
                        break;

                    case Keys.Up:
                        try
                        {
                            this.m_bProcessingPhoneNumber = true;
                            this.Text = this.m_qdLogic.AdvanceItemSelection(false);
                            this.m_qdLogic.KeyNavigating = true;
                        }
                        finally
                        {
                            this.m_bProcessingPhoneNumber = false;
                        }
                        break;

                    // Right and Left move among the current entry's sub-items and leave the text
                    // unchanged.
                    case Keys.Right:
                        this.m_qdLogic.AdvanceItemSubSelection(true);
                        this.m_qdLogic.KeyNavigating = true;

                        break;
                    case Keys.Left:
                        this.m_qdLogic.AdvanceItemSubSelection(false);
                        this.m_qdLogic.KeyNavigating = true;
                        break;

                    // Escape clears the box as a user change: ProcessTextChange is set first, and
                    // with m_bProcessingPhoneNumber false, OnTextChanged forgets the contact and
                    // passes the emptied text to the logic.
                    case Keys.Escape:
                        this.m_qdLogic.ProcessTextChange = true;
                        this.Text = null;
                        break;

                    // Delete edits text without raising KeyPress, so the flag is set here just as
                    // OnKeyPress sets it for other keys.
                    case Keys.Delete:
                        this.m_qdLogic.ProcessTextChange = true;
                        break;

                    case Keys.Enter:
                        // Execute the current item in the MatchWindow
                        this.m_qdLogic.ExecuteCurrentSelection(this.Text);
                        break;
                }
            }
        }

        /// <summary>
        /// Any key release ends navigation, so KeyNavigating reads true only between the key-down
        /// and key-up of an arrow key.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (m_qdLogic != null)
            {
                this.m_qdLogic.KeyNavigating = false;
            }
        }

        /// <summary>
        /// We need this to process the case where the user pressed 
        /// [ALT] or [CTRL] + DIGIT
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (m_qdLogic != null)
            {
                // We need to reset this member to force the processing of key stroke
                this.m_qdLogic.ProcessTextChange = true;
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            // Only string data is accepted, and only as a copy. Example: a source that allows Move
            // only gives Move & Copy = None, so the drop is refused.
            if (e.Data.GetDataPresent(typeof(System.String)))
            {
                e.Effect = e.AllowedEffect & DragDropEffects.Copy;
            }

            base.OnDragOver(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(System.String)))
            {
                // A dropped string takes the same path as typing. ProcessTextChange makes the
                // logic handle it, and OnTextChanged clears any picked contact and searches on the
                // string. Null or empty strings are ignored.
                String phoneNumber = e.Data.GetData(typeof(String)).ToString();
                if (!String.IsNullOrEmpty(phoneNumber))
                {
                    this.m_qdLogic.ProcessTextChange = true;
                    this.Text = phoneNumber;
                }
            }

            base.OnDragDrop(e);
        }

        #region IQuickDialer interface implementation

        /// <summary>
        /// Runs once for the type, before the first instance exists, so the editor name returned by
        /// EditorTypeName is registered before any instance needs it. Properties casts with as, so
        /// it yields null if base.Properties is some other type.
        /// </summary>
        static IMPicker()
        {
            RepositoryItemPhoneNumberPicker.RegisterCustomEdit();
        }

        public override string EditorTypeName
        {
            get
            {
                return "PhoneNumberPicker";
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
        public RepositoryItemPhoneNumberPicker Properties
        {
            get
            {
                return base.Properties as RepositoryItemPhoneNumberPicker;
            }
        }


        public event QuickDialerActionEventHandler QuickDialerActionEvent;

        public event QuickDialerContactActionEventHandler QuickDialerContactActionEvent;

        public event QuickDialerFilterEventHandler QuickDialerFilterEvent;

        public event QuickDialerNavigationEventHandler QuickDialerNavigationEvent;

        public bool KeyNavigating
        {
            get
            {
                return this.m_qdLogic != null && this.m_qdLogic.KeyNavigating;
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
                if (this.m_qdLogic != null)
                {
                    return this.m_qdLogic.DefaultMatchWindowHeight;
                }
                return 300;
            }
            set
            {
                if (this.m_qdLogic != null)
                {
                    this.m_qdLogic.DefaultMatchWindowHeight = value;
                }
            }
        }

        public bool SelectSingleContacts
        {
            get
            {
                return this.m_qdLogic != null && this.m_qdLogic.SelectSingleContacts;
            }
            set
            {
                if (this.m_qdLogic != null)
                {
                    this.m_qdLogic.SelectSingleContacts = value;
                }
            }
        }

        public IContactPoint ContactPoint
        {
            get
            {
                return this.m_cp;
            }
        }

        public bool UseMatchWindow
        {
            get
            {
                return this.m_qdLogic != null && this.m_qdLogic.UseMatchWindow;
            }
            set
            {
                if (this.m_qdLogic != null)
                {
                    this.m_qdLogic.UseMatchWindow = value;
                }
            }
        }

        public QuickDialerFilter QuickDialerFilter
        {
            get
            {
                if (this.m_qdLogic != null)
                {
                    return this.m_qdLogic.QuickDialerFilter;
                }
                return QuickDialerFilter.NoFilter;
            }
            set
            {
                if (this.m_qdLogic != null)
                {
                    this.m_qdLogic.QuickDialerFilter = value;
                }
            }
        }

        public IQuickDialerListUI ExternalMatchWindow
        {
            get
            {
                if (this.m_qdLogic != null)
                {
                    return this.m_qdLogic.ExternalMatchWindow;
                }
                return null;
            }
            set
            {
                if (this.m_qdLogic != null)
                {
                    this.m_qdLogic.ExternalMatchWindow = value;
                }
            }
        }

        public string TagForSkippingOutdatedRequests
        {
            get
            {
                return m_sTagForSkippingOutdatedRequests;
            }

            set
            {
                this.m_sTagForSkippingOutdatedRequests = value;
            }
        }

        public Point MatchWndLocation
        {
            get
            {
                return QuickDialerLogic.GetDefaultMatchWndLocation(this);
            }
        }

        /// <summary>
        /// Forwards a synthetic character to the logic with this control as its target; after
        /// dispose this does nothing.
        /// </summary>
        public void FakeKeyPress(char c)
        {
            if (this.m_qdLogic != null)
            {
                this.m_qdLogic.FakeKeyPress(this, c);
            }
        }

        /// <summary>
        /// Does the same as Enter in OnKeyDown, for callers that don't go through a key press.
        /// </summary>
        public void Execute()
        {
            if (this.m_qdLogic != null)
            {
                // Execute the current item in the MatchWindow
                this.m_qdLogic.ExecuteCurrentSelection(this.Text);
            }
        }

        /// <summary>
        /// The contact point is stored before Text is set, with the flag raised so OnTextChanged
        /// doesn't null it again. The event is raised only after the flag is cleared, so handlers
        /// see the final text and ContactPoint.
        /// </summary>
        public void DoQuickDialerActionEvent(QuickDialerActionEventArgs e)
        {
            try
            {
                this.m_bProcessingPhoneNumber = true;
                this.m_cp = e.ContactPoint;
                this.Text = PhoneNumberPickerLogic.DisplayTextFromContactPoint(this.m_cp);
            }
            finally
            {
                this.m_bProcessingPhoneNumber = false;
            }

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

        public void SetAddContactMode(bool bValue)
        {
            this.m_bAddContactMode = bValue;
        }
        #endregion // IQuickDialer interface implementation

    }
}
