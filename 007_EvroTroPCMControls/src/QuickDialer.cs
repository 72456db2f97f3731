/*
 * Turns a DevExpress TextEdit into a quick dialer box that hands typed text, key navigation, focus
 * loss and drag-drop to a QuickDialerLogic, which holds the match window and selection state. The
 * logic calls back through the IQuickDialer Do... methods, and the control re-raises them as its
 * action, contact, filter and navigation events. A TextBoxPromptAdapter is attached to the inner
 * TextBoxMaskBox handle once that handle exists, to show a prompt and report pastes. Several
 * handlers set ProcessTextChange on the logic before the text is typed or replaced. Navigation
 * keys set KeyNavigating, and OnKeyUp clears it. The remaining classes only carry event data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using EvroTro.PCM.Utils;
using EvroTro.UI;

namespace EvroTro.PCM.Controls
{
    /// <summary>
    /// Summary description for QuickDialerNoRedial.
    /// </summary>
    public class QuickDialerNoRedial : TextEdit, IQuickDialer
    {
        /// <summary>
        /// Disposed in Dispose(true). Nothing in this class assigns it, so it stays null unless set
        /// elsewhere.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Stays null in design mode and after DisposeHelper, so most members test it before use
        /// and fall back to a default value.
        /// </summary>
        private QuickDialerLogic m_qdLogic = null;
        /// <summary>
        /// Only stored and returned by TagForSkippingOutdatedRequests; nothing else in this class
        /// reads it.
        /// </summary>
        private String m_sTagForSkippingOutdatedRequests;

        /// <summary>
        /// Created even in design mode, but it only sees window messages after OnHandleCreated
        /// assigns it the inner editor's handle.
        /// </summary>
        private TextBoxPromptAdapter m_tbpa = new EvroTro.UI.TextBoxPromptAdapter();


        /// <summary>
        /// The logic and the paste subscription are set up only outside design mode, and before
        /// InitializeComponent turns on AllowDrop.
        /// </summary>
        public QuickDialerNoRedial()
        {
            if (!DesignMode)
            {
                m_qdLogic = new QuickDialerLogic(this);

                //Need this back here for non-dialing QD's (like in Intercom Group Directory call and BFA calls)
                m_qdLogic.ShowPresence = true;

                // A paste changes the text without a KeyPress, so this handler sets
                // ProcessTextChange for that path too.
                m_tbpa.Paste += new EventHandler(TextBoxPromptAdapter_Paste);
            }

            InitializeComponent();
        }

        private void TextBoxPromptAdapter_Paste(object sender, EventArgs e)
        {
            if (m_qdLogic != null)
                m_qdLogic.ProcessTextChange = true;
        }

        /// <summary>
        /// Detaches the adapter from its window and unsubscribes before dropping it, then disposes
        /// the logic. Nulling both fields turns later property and handler calls into no-ops.
        /// </summary>
        protected virtual void DisposeHelper()
        {
            if (m_tbpa != null)
            {
                m_tbpa.ReleaseHandle();
                // A new delegate still removes the earlier subscription, because delegate equality
                // compares target and method.
                m_tbpa.Paste -= new EventHandler(TextBoxPromptAdapter_Paste);
                m_tbpa = null;
            }

            if (m_qdLogic != null)
            {
                m_qdLogic.Dispose();
                m_qdLogic = null;
            }
        }

        /// <summary>
        /// The base handler runs first, then the logic gets the current text with a null second
        /// argument.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (m_qdLogic != null)
                m_qdLogic.OnTextChanged(Text, null);
        }

        /// <summary>
        /// Searches the child controls for the first TextBoxMaskBox and subclasses its window, so
        /// the prompt adapter works on the actual edit window. If none is found or it has no
        /// handle, the adapter stays unattached.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (m_tbpa != null)
            {
                TextBoxMaskBox tbmb = null;
                foreach (Control ctrl in Controls)
                {
                    tbmb = ctrl as TextBoxMaskBox;
                    if (tbmb != null)
                        break;
                }

                if ((tbmb != null) && (tbmb.Handle != IntPtr.Zero))
                    m_tbpa.AssignHandle(tbmb.Handle);
            }
        }

        /// <summary>
        /// The adapter is released before the base call, while the handle it subclasses is still
        /// valid.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (m_tbpa != null)
                m_tbpa.ReleaseHandle();

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Only string data is accepted. AllowedEffect &amp; Copy gives None when the drag source
        /// does not allow copying.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(String)))
                e.Effect = e.AllowedEffect & DragDropEffects.Copy;

            base.OnDragOver(e);
        }

        /// <summary>
        /// A non-empty dropped string replaces the text. The flag is set before Text is assigned,
        /// because that assignment raises OnTextChanged, which forwards to the logic.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(String)))
            {
                string s = e.Data.GetData(typeof(String)).ToString();
                if (!String.IsNullOrEmpty(s))
                {
                    m_qdLogic.ProcessTextChange = true;
                    Text = s;
                }
            }

            base.OnDragDrop(e);
        }

        /// <summary>
        /// Returns an empty string once the adapter has been released by DisposeHelper.
        /// </summary>
        public string QuickDialerPrompt
        {
            get { return (m_tbpa != null) ? m_tbpa.Prompt : String.Empty; }
            set { if (m_tbpa != null) m_tbpa.Prompt = value; }
        }

        /// <summary>
        /// Decides whether focus has left for good. hideMatchWnd starts true, so the window is
        /// hidden when there is no valid active window. It stays visible when the active window is
        /// this control. Otherwise the logic decides, and a null answer counts as "do not hide",
        /// because only == true hides.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            bool? hideMatchWnd = true;
            IntPtr p = EvroTro.UI.Win32.ActiveWindow;
            if (EvroTro.UI.Win32.IsWindow(p))
            {
                if (p == Handle)
                    hideMatchWnd = false;
                else if (m_qdLogic != null)
                    hideMatchWnd = m_qdLogic.OnLostFocus(p);
            }

            // If the next focused window is one that this quick dialer owns, I don't want to hide the match window.
            // If the next focused window is another application window, I *do* need to hide the match window
            if (hideMatchWnd == true)
            {
                if (m_qdLogic != null)  // It causes a designer problem
                    m_qdLogic.CloseMatchWindow();

                // The text is cleared only when a match window is in use.
                if (UseMatchWindow)
                    Text = null;
            }
        }

        // Prepare for creating custom event EventHandler anEvent
        public event QuickDialerActionEventHandler QuickDialerActionEvent;
        /// <summary>
        /// These events are raised only through the protected On... methods, which the IQuickDialer
        /// Do... methods call.
        /// </summary>
        public event QuickDialerContactActionEventHandler QuickDialerContactActionEvent;
        public event QuickDialerFilterEventHandler QuickDialerFilterEvent;
        public event QuickDialerNavigationEventHandler QuickDialerNavigationEvent;

        // Trap the escape key, because we don't want anything to happen when they use it.
        //   However, if they are up or down navigating a drop down list, we *do* want change the selection.
        protected override bool IsInputKey(Keys keyData)
        {
            // While the match window is shown, the listed keys are reported as input keys so
            // OnKeyDown receives them. Otherwise the form would handle them itself, for example
            // Tab moving focus or Return and Escape reaching the form's accept or cancel buttons.
            // With no match window, the base decides.
            if (m_qdLogic != null)
            {
                if (m_qdLogic.ShowingMatchWindow)   // Match window is shown
                {
                    switch (keyData)
                    {
                        case Keys.Tab:
                        case Keys.Shift | Keys.Tab:
                        case Keys.Down:
                        case Keys.Up:
                        case Keys.Escape:
                        case Keys.Left:
                        case Keys.Right:
                        case Keys.Delete:
                        case Keys.Return:
                            return true;// force handling through OnKeyDown
                        default:
                            break;
                    }
                }
            }

            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (m_qdLogic == null)
                return;

            // Vertical moves replace Text with the string the logic returns; horizontal moves
            // change the sub-selection without touching the text. Text is assigned before
            // KeyNavigating is set, so the OnTextChanged from that assignment reaches the logic
            // before the flag goes up for this press.
            switch (e.KeyData)
            {
                case Keys.Tab:
                case Keys.Down:
                    Text = m_qdLogic.AdvanceItemSelection(true);
                    m_qdLogic.KeyNavigating = true;
                    break;

                case Keys.Up:
                case Keys.Shift | Keys.Tab:
                    Text = m_qdLogic.AdvanceItemSelection(false);
                    m_qdLogic.KeyNavigating = true;
                    break;

                case Keys.Right:
                    m_qdLogic.AdvanceItemSubSelection(true);
                    m_qdLogic.KeyNavigating = true;
                    break;

                case Keys.Left:
                    m_qdLogic.AdvanceItemSubSelection(false);
                    m_qdLogic.KeyNavigating = true;
                    break;

                // Escape flags the change and then clears the box, so the logic receives the
                // emptied text as a flagged change.
                case Keys.Escape:
                    m_qdLogic.ProcessTextChange = true;
                    Text = null;
                    break;

                // Delete only raises the flag; the edit box removes the characters itself, and
                // OnTextChanged follows.
                case Keys.Delete:
                    m_qdLogic.ProcessTextChange = true;
                    break;

                // Return runs the current selection with the box's text, the same call Execute
                // makes.
                case Keys.Return:
                    m_qdLogic.ExecuteCurrentSelection(Text);
                    break;

                default:
                    break;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Any key release clears KeyNavigating, so it is true only between a navigation
            // KeyDown and the next KeyUp.
            if (m_qdLogic != null)
                m_qdLogic.KeyNavigating = false;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (m_qdLogic == null)
                return;

            // KeyPress comes before the character is inserted, so every character except Tab sets
            // the flag ahead of the matching OnTextChanged.
            char ch = e.KeyChar;
            switch (ch)
            {
                case (char)Keys.Tab:
                    break;

                default:
                    m_qdLogic.ProcessTextChange = true;
                    break;
            }
        }

        /// <summary>
        /// Each of these On... methods tests for subscribers before invoking and sends this control
        /// as the sender.
        /// </summary>
        protected virtual void OnQuickDialerActionEvent(QuickDialerActionEventArgs e)
        {
            if (QuickDialerActionEvent != null)
                QuickDialerActionEvent(this, e);    // Broadcast the event to all event handler receivers
        }

        protected virtual void OnQuickDialerContactActionEvent(QuickDialerContactActionEventArgs e)
        {
            if (QuickDialerContactActionEvent != null)
                QuickDialerContactActionEvent(this, e);  // Broadcast the event to all event handler receivers
        }

        protected virtual void OnQuickDialerFilterEvent(QuickDialerFilterEventArgs e)
        {
            if (QuickDialerFilterEvent != null)
                QuickDialerFilterEvent(this, e);    // Broadcast the event to all event handler receivers
        }

        protected virtual void OnQuickDialerNavigationEvent(QuickDialerNavigationEventArgs e)
        {
            if (QuickDialerNavigationEvent != null)
                QuickDialerNavigationEvent(this, e);    // Broadcast the event to all event handler receivers
        }

        #region Properties
        public bool KeyNavigating
        {
            // False when there is no logic, for example in design mode or after disposal.
            get { return (m_qdLogic != null) ? m_qdLogic.KeyNavigating : false; }
        }

        public Control Control
        {
            get { return this; }
        }

        public int DefaultMatchWindowHeight
        {
            // Without logic the getter reports 300 and the setter does nothing.
            get { return (m_qdLogic != null) ? m_qdLogic.DefaultMatchWindowHeight : 300; }
            set { if (m_qdLogic != null) m_qdLogic.DefaultMatchWindowHeight = value; }
        }

        public bool SelectSingleContacts
        {
            get { return (m_qdLogic != null) ? m_qdLogic.SelectSingleContacts : false; }
            set { if (m_qdLogic != null) m_qdLogic.SelectSingleContacts = value; }
        }

        public bool UseMatchWindow
        {
            get { return (m_qdLogic != null) ? m_qdLogic.UseMatchWindow : false; }
            set { if (m_qdLogic != null) m_qdLogic.UseMatchWindow = value; }
        }

        public QuickDialerFilter QuickDialerFilter
        {
            // Without logic this returns the type's default value and ignores assignments.
            get { return (m_qdLogic != null) ? m_qdLogic.QuickDialerFilter : default(QuickDialerFilter); }
            set { if (m_qdLogic != null) m_qdLogic.QuickDialerFilter = value; }
        }

        public IQuickDialerListUI ExternalMatchWindow
        {
            get { return (m_qdLogic != null) ? m_qdLogic.ExternalMatchWindow : null; }
            set { if (m_qdLogic != null) m_qdLogic.ExternalMatchWindow = value; }
        }

        /// <summary>
        /// Kept on the control itself rather than on the logic, so it is still readable at design
        /// time and after disposal.
        /// </summary>
        public String TagForSkippingOutdatedRequests
        {
            get { return m_sTagForSkippingOutdatedRequests; }
            set { m_sTagForSkippingOutdatedRequests = value; }
        }
        #endregion

        #region Methods
        // Returns the location of where we want the functions window.  This is useful for popping up
        //   dialogs which require input and such, but which are not created by the QD.
        public Point MatchWndLocation
        {
            // Delegates to a static helper on QuickDialerLogic, so it works even when m_qdLogic is
            // null.
            get { return QuickDialerLogic.GetDefaultMatchWndLocation(this); }
        }

        /// <summary>
        /// Passes this control together with the character, leaving it to the logic to decide how
        /// the box is updated.
        /// </summary>
        public void FakeKeyPress(char c)
        {
            if (m_qdLogic != null)
                m_qdLogic.FakeKeyPress(this, c);
        }

        /// <summary>
        /// Same effect as pressing Return: the logic runs the current selection using the present
        /// text.
        /// </summary>
        public void Execute()
        {
            if (m_qdLogic != null)
                m_qdLogic.ExecuteCurrentSelection(Text);
        }

        public bool ShowFunctionButtons
        {
            get { return (m_qdLogic != null) ? m_qdLogic.ShowFunctionButtons : false; }
            set { if (m_qdLogic != null) m_qdLogic.ShowFunctionButtons = value; }
        }
        #endregion

        #region IQuickDialer interface methods
        /// <summary>
        /// Unlike the other Do... methods, this one clears the box after the handlers return, which
        /// in turn raises OnTextChanged to the logic.
        /// </summary>
        public void DoQuickDialerActionEvent(QuickDialerActionEventArgs e)
        {
            this.OnQuickDialerActionEvent(e);
            Text = null;
        }

        public void DoQuickDialerContactActionEvent(QuickDialerContactActionEventArgs e)
        {
            this.OnQuickDialerContactActionEvent(e);
        }

        public void DoQuickDialerFilterEvent(QuickDialerFilterEventArgs e)
        {
            this.OnQuickDialerFilterEvent(e);
        }

        public void DoQuickDialerNavigationEvent(QuickDialerNavigationEventArgs e)
        {
            this.OnQuickDialerNavigationEvent(e);
        }

        public void BeforeShowMatchWindow()
        {
            // The basic QD doesn't worry about the top of the PIM broadcasting presence 
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when disposing is true; base.Dispose is called in both
            // cases.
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            //Enable drag&drop
            AllowDrop = true;

            this.ResumeLayout(false);
        }
        #endregion
    }


    #region EventArgs code

    /// <summary>
    /// Provides data for the coordination control on what 
    /// dropdowns are available.
    /// </summary>
    public class QuickDialerFilterEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the target text and the match list exactly as passed to the constructor; the list
        /// reference is kept, not rebuilt.
        /// </summary>
        private String m_strTarget;
        private List<ContactItem> m_listMatches;

        public QuickDialerFilterEventArgs(String sTarget, List<ContactItem> listMatches)
        {
            m_strTarget = sTarget;
            m_listMatches = listMatches;
        }

        public String Target
        {
            get { return m_strTarget; }
        }

        public List<ContactItem> ListMatches
        {
            get { return m_listMatches; }
        }
    }

    /// <summary>
    /// Provides data for the activation of a call or page or such
    /// </summary>
    public class QuickDialerActionEventArgs : EventArgs
    {
        private String m_strGuidSrc;
        private IContactPoint m_cpTarget;
        private PCMAction m_eAction;
        /// <summary>
        /// Set only by the four-argument constructor; the three-argument one leaves it false.
        /// </summary>
        private bool m_bIsSelectiveParkedCall;

        public QuickDialerActionEventArgs(IContactPoint cp, PCMAction eAction, String strGuidSrc)
        {
            m_cpTarget = cp;
            m_eAction = eAction;
            m_strGuidSrc = strGuidSrc;
        }

        /// <summary>
        /// Chains to the three-argument constructor first, then records the parked-call flag.
        /// </summary>
        public QuickDialerActionEventArgs(IContactPoint cp, PCMAction eAction, String strGuidSrc, bool bIsSelectiveParkedCall)
            : this(cp, eAction, strGuidSrc)
        {
            m_bIsSelectiveParkedCall = bIsSelectiveParkedCall;
        }

        public IContactPoint ContactPoint
        {
            get { return m_cpTarget; }
        }

        public String CallGuid
        {
            get { return m_strGuidSrc; }
        }

        public PCMAction Action
        {
            get { return m_eAction; }
        }

        public bool IsSelectiveParkedCall
        {
            get { return m_bIsSelectiveParkedCall; }
        }
    }

    /// <summary>
    /// Provides data for the activation of a call or page or such
    /// </summary>
    public class QuickDialerContactActionEventArgs : QuickDialerActionEventArgs
    {
        /// <summary>
        /// Adds the ContactItem to the base action data; the other values go to the base
        /// constructor.
        /// </summary>
        private ContactItem m_ciTarget;

        public QuickDialerContactActionEventArgs(ContactItem ci, IContactPoint cp, PCMAction eAction, String strGuidSrc)
            : base(cp, eAction, strGuidSrc)
        {
            m_ciTarget = ci;
        }

        public ContactItem ContactItem
        {
            get { return m_ciTarget; }
        }
    }

    // Provides data for the selection of a ContactPoint in the QD
    public class QuickDialerSelectionEventArgs : EventArgs
    {
        private IContactPoint m_cp;
        /// <summary>
        /// Stays 0 when the single-argument constructor is used.
        /// </summary>
        private int m_ntotalContacts;

        public QuickDialerSelectionEventArgs(IContactPoint cp)
        {
            m_cp = cp;
        }

        public QuickDialerSelectionEventArgs(IContactPoint cp, int nTotalContacts)
        {
            m_cp = cp;
            m_ntotalContacts = nTotalContacts;
        }

        public IContactPoint ContactPoint
        {
            get { return m_cp; }
        }

        public int TotalContacts
        {
            get { return m_ntotalContacts; }
        }
    }

    // Provides data for the Navigation of the QD drop down
    public class QuickDialerNavigationEventArgs : NavigateEventArgs
    {
        private bool m_bSubItem;

        /// <summary>
        /// bForward is passed to NavigateEventArgs; this class adds only whether the move applies
        /// to a sub-item.
        /// </summary>
        public QuickDialerNavigationEventArgs(bool bForward, bool bSubItem)
            : base(bForward)
        {
            m_bSubItem = bSubItem;
        }

        public bool SubItem
        {
            get { return m_bSubItem; }
        }
    }

    /// <summary>
    /// The play/rewind/fast forward/delete buttons were clicked in the QD for a voice message
    /// </summary>
    public class QuickDialerVoiceMailClickEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the message the clicked button refers to, as given to the constructor.
        /// </summary>
        private VoiceMessage m_msg;

        public QuickDialerVoiceMailClickEventArgs(VoiceMessage msg)
        {
            m_msg = msg;
        }

        public VoiceMessage VoiceMessage
        {
            get { return m_msg; }
        }
    }

    /// <summary>
    /// The popup menu has been cancelled (esc key pressed probably)
    /// </summary>
    public class PopupCancelEventArgs : EventArgs
    {
        private System.Drawing.Point m_ptLocation;
        private ToolStripDropDown m_popup;

        /// <summary>
        /// Stores the dropdown and the point as given; CursorLocation simply returns that point.
        /// </summary>
        public PopupCancelEventArgs(ToolStripDropDown popup, System.Drawing.Point location)
        {
            m_popup = popup;
            m_ptLocation = location;
        }

        public ToolStripDropDown Popup
        {
            get { return m_popup; }
        }

        public System.Drawing.Point CursorLocation
        {
            get { return m_ptLocation; }
        }
    }
    #endregion
}
