/*
 * Provides a RichTextBox where the user types recipient names separated by semicolons. It hands
 * the token under the caret to a QuickDialerLogic instance for matching, and turns accepted
 * matches into underlined "resolved contacts" whose character offsets are tracked in
 * m_listResolvedContacts. User edits arrive in OnTextChanged, which shifts the stored offsets by
 * the length difference and passes the current token on. Matches come back through the Do...
 * callbacks, the Return key or ValidateContacts on focus loss, and ApplyQuickDialSelection or
 * ApplyContact write them into the text. Every programmatic edit must set m_bModifyingText so
 * OnTextChanged ignores it, and then refresh m_sLastText so the next length diff has the right
 * baseline. Keyboard and mouse handlers treat each resolved name as one unit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using DevExpress.XtraEditors;
using DevExpress.Utils;
    
using EvroTro.Tracing;
using EvroTro.UI;
using EvroTro.PCM.Utils;

namespace EvroTro.PCM.Controls
{
    public class QuickDialerMailboxChooser : RichTextBox, IQuickDialer
    {
        #region Member variables
        /// <summary>
        /// Matching engine created in the constructor and set to null by DisposeHelper; every use
        /// checks for null so handlers that run after disposal do nothing.
        /// </summary>
        private QuickDialerLogic m_qdLogic = null;
        /// <summary>
        /// Text as it stood after the last handled change. OnTextChanged compares lengths against
        /// it to tell insertion from removal, so each method that edits the text itself resets it
        /// afterwards.
        /// </summary>
        private string m_sLastText = string.Empty;
         /// <summary>
         /// True while this class changes its own text, so OnTextChanged returns at once instead of
         /// treating the change as typing.
         /// </summary>
         private bool m_bModifyingText = false;
        /// <summary>
        /// Resolved contacts in ascending StartPosition order. AddContactToList inserts by position
        /// and the SetResolvedContact(s) methods append in text order; ValidateContacts scans the
        /// list forward and depends on that order.
        /// </summary>
        private List<ResolvedContact> m_listResolvedContacts = new List<ResolvedContact>();
        /// <summary>
        /// Contact currently drawn with highlight colors after a left click; the next arrow, Back,
        /// Delete, space or typed key acts on the whole name and clears it through RemoveHighlight.
        /// </summary>
        private ResolvedContact m_highlightedContact = null;
        /// <summary>
        /// Only stored and returned by its property; nothing in this class reads it.
        /// </summary>
        private string m_sTagForSkippingOutdatedRequests = null;
        /// <summary>
        /// Only stored and returned by NoDevExpressUI; nothing in this class reads it.
        /// </summary>
        private bool m_bNoDevExpressUI = false;
        /// <summary>
        /// Reentrancy guard for ValidateContacts: a call made while one is running returns false
        /// without touching the text. It is reset in that method's finally block.
        /// </summary>
        private bool m_bValidatingNow = false;
        #endregion

        #region ResolvedContact
        /// <summary>
        /// One recipient recognised in the text: the name shown, the number a message goes to, its
        /// type and the zero-based offset where its name starts in the text box.
        /// </summary>
        public class ResolvedContact
        {
            /// <summary>
            /// None is only the field's initial value; each constructor overwrites it with one of
            /// the other three types.
            /// </summary>
            public enum ContactType
            {
                None = -1,
                Extension = 0,
                PrivateExtension = 1,
                PDL = 2
            }

            /// <summary>
            /// Index of the first character of the display name in the control's Text.
            /// AdjustResolvedContactsPositions moves it whenever text is inserted or removed at or
            /// before it.
            /// </summary>
            internal int m_startPos = 0;
            /// <summary>
            /// Set by the constructors but not read anywhere in this class.
            /// </summary>
            internal bool m_bReplyContact = false;
            internal ContactItem m_contactItem = null;
            internal ContactType m_contactType = ContactType.None;
            internal string m_strDisplayName = "";
            internal string m_strContactNumber = "";

            #region Constructor
            /// <summary>
            /// Builds a contact from a ContactItem. A personal distribution list gets a composed
            /// number, and any other source uses the extension, typed as private or public
            /// according to contactItem.Private.
            /// </summary>
            internal ResolvedContact(ContactItem contactItem, int startPosition, bool bReplyContact)
            {
                if ((contactItem.ContactSource == ContactSource.PersonalDL))
                {
                    // Drops one leading '#' if present. The number must be non-empty for the
                    // index, and numeric for int.Parse below, which throws otherwise.
                    string strPDL = (contactItem.ExtensionOrPDLNumber[0] == '#' ? contactItem.ExtensionOrPDLNumber.Remove(0, 1) : contactItem.ExtensionOrPDLNumber);
                    int nNumberPDL = int.Parse(strPDL);
                    // The list number is zero-padded to two digits and followed by the user's DN:
                    // "#5" becomes "PDL05" plus UserDN, and 12 becomes "PDL12" plus UserDN.
                    // Numbers above 99 keep all their digits.
                    m_strContactNumber = string.Format("PDL{0,2:00}{1}", nNumberPDL, UserConfig.Instance.UserDN);
                    m_contactType = ContactType.PDL;
                }
                else
                {
                    if (contactItem.Private)
                    {
                        m_contactType = ContactType.PrivateExtension;
                        m_strContactNumber = contactItem.Extension;
                    }
                    else
                    {
                        m_contactType = ContactType.Extension;
                        m_strContactNumber = contactItem.Extension;
                    }
                }

                m_bReplyContact = bReplyContact;
                m_strDisplayName = contactItem.Name;
                m_contactItem = contactItem;
                m_startPos = startPosition;
            }

            /// <summary>
            /// Builds a contact from a voice-message party and always marks it as a reply contact.
            /// Private numbers take CanonicalNumber and others take Number. No ContactItem exists
            /// here, so OriginalContactItem returns null.
            /// </summary>
            internal ResolvedContact(VoiceMessage.Party party, int startPosition)
            {
                if (party.NumberPrivate)
                {
                    m_contactType = ContactType.PrivateExtension;
                    m_strContactNumber = party.CanonicalNumber;
                }
                else
                {
                    m_contactType = ContactType.Extension;
                    m_strContactNumber = party.Number;
                }

                m_bReplyContact = true;
                m_strDisplayName = party.Name;
                m_startPos = startPosition;
            }

                public string DisplayName
                {
                    get { return m_strDisplayName; }
                    set { m_strDisplayName = value; }
                }
                /// <summary>
                /// The internal setter is what AdjustResolvedContactsPositions uses to shift
                /// contacts after edits.
                /// </summary>
                internal int StartPosition
                {
                    get { return m_startPos; }
                    set { m_startPos = value; }
                }
                public string ContactNumber { get { return m_strContactNumber; } }
                /// <summary>
                /// True only for the PrivateExtension type; PDL and Extension contacts report
                /// false.
                /// </summary>
                public bool NumberPrivate { get { return (m_contactType == ContactType.PrivateExtension); } }
                public ContactType Type { get { return m_contactType; } }
                public ContactItem OriginalContactItem { get { return m_contactItem; } }

            /// <summary>
            /// Builds a contact from buddy data, always of type Extension and not a reply contact,
            /// with no ContactItem behind it.
            /// </summary>
            internal ResolvedContact(BuddyData buddyData, int startPosition)
            {
                m_contactType = ContactType.Extension;
                m_strDisplayName = buddyData.Name;
                m_strContactNumber = buddyData.Extension;
                m_startPos = startPosition;
            }
            #endregion
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Stored only; this class reads it nowhere else.
        /// </summary>
        public bool NoDevExpressUI
        {
            get { return m_bNoDevExpressUI; }
            set { m_bNoDevExpressUI = value; }
        }
        #endregion

        #region Constructor And Destructor
        /// <summary>
        /// Matching options are set on the logic object before InitializeComponent applies the font
        /// and scroll bars.
        /// </summary>
        public QuickDialerMailboxChooser()
        {
           m_qdLogic = new QuickDialerLogic(this);
            m_qdLogic.ShowPresence = false;
            m_qdLogic.ForceSelection = true;
            m_qdLogic.ShowTreeExpander = false;
            
            InitializeComponent();           
        }

        /// <summary>
        /// Called from Dispose(true). It nulls the logic field so later event handlers skip their
        /// logic calls.
        /// </summary>
        protected virtual void DisposeHelper()
        {
            if (m_qdLogic != null)
            {
                m_qdLogic.Dispose();
                m_qdLogic = null;
            }
        }
        #endregion 


        #region Public Methods
        /// <summary>
        /// Replaces the whole contents with at most one contact at offset 0, giving text "Name; "
        /// with the name underlined. A null contact leaves the text and the list empty.
        /// </summary>
        public void SetResolvedContact(ContactItem contact)
        {
            m_listResolvedContacts.Clear();
            m_bModifyingText = true;
           
            SuspendLayout();
            
            try
            {
                // Clearing Text raises OnTextChanged, but the flag set above makes it return
                // without acting.
                Text = string.Empty;
              
                if (contact != null)
                {
                    ResolvedContact resolvedContact = new ResolvedContact(contact,0, false);
                    m_listResolvedContacts.Add(resolvedContact);

                    ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]SetResolvedContact: added contact=" + resolvedContact.DisplayName + " StartPos=" + resolvedContact.StartPosition);                    
                    Text = Text + resolvedContact.DisplayName + "; ";
                   
                    // The name is selected and written again under the underline font, so that run
                    // of text is underlined while its length, and so the recorded offset, stay the
                    // same.
                    SelectionStart = resolvedContact.StartPosition;
                    SelectionLength = resolvedContact.DisplayName.Length;
                    SelectionFont = new Font(Font, FontStyle.Underline);
                    SelectedText = resolvedContact.DisplayName;
                    SelectionFont = this.Font;
                    // The caret goes to the very end, after the "; " separator, so typing
                    // continues as a new token.
                    SelectionStart = this.Text.Length;
                    SelectionLength = 0;
                  
               }
            }
            finally
            {
                this.ResumeLayout();
            }

            // The baseline is taken while the flag is still set, so OnTextChanged's next diff
            // starts from the rebuilt text.
            m_sLastText = Text;
            m_bModifyingText = false;
        }

        /// <summary>
        /// Rebuilds the text as "A; B; ". Each contact's start is the text length before its name
        /// is appended, so "Ann" and "Bob" get offsets 0 and 5 because "Ann; " is five characters.
        /// bReplyContacts is copied into every contact.
        /// </summary>
        public void SetResolvedContacts(List<ContactItem> contactList, bool bReplyContacts)
        {            
            m_listResolvedContacts.Clear();
            m_bModifyingText = true;

            SuspendLayout();
            
            try
            {
                Text = string.Empty;
                
                if (contactList != null)
                {
                    foreach (ContactItem findContact in contactList)
                    {
                        ResolvedContact resolvedContact = new ResolvedContact(findContact, Text.Length, bReplyContacts);
                        m_listResolvedContacts.Add(resolvedContact);

                        ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]SetResolvedContacts: added contact=" + resolvedContact.DisplayName + " StartPos=" + resolvedContact.StartPosition);
                        Text = Text + resolvedContact.DisplayName + "; ";
                    }
                    
                    // Underlining runs as a second pass once all names are in place. Each rewrite
                    // keeps the same length, so the offsets recorded in the first pass stay valid.
                    Font underlineFont = new Font(Font, FontStyle.Underline);
                    {
                        foreach (ResolvedContact resolvedContact in m_listResolvedContacts)
                        {
                            SelectionStart = resolvedContact.StartPosition;
                            SelectionLength = resolvedContact.DisplayName.Length;
                            SelectionFont = underlineFont;
                            SelectedText = resolvedContact.DisplayName;
                        }
                    }
                    
                    SelectionFont = this.Font;
                    SelectionStart = this.Text.Length;
                    SelectionLength = 0;
                }

            }
            finally
            {
                this.ResumeLayout();
            }

            m_sLastText = Text;
            m_bModifyingText = false;
        }

        /// <summary>
        /// Same two-pass rebuild for voice-message parties. An empty list leaves the text empty and
        /// skips the caret reset; bReplyContacts is not used because the party constructor always
        /// marks reply contacts.
        /// </summary>
        public void SetResolvedContacts(List<VoiceMessage.Party> partyList, bool bReplyContacts)
        {
            m_listResolvedContacts.Clear();
            m_bModifyingText = true;

            SuspendLayout();

            try
            {
                Text = string.Empty;

                if (partyList.Count > 0)
                {
                    foreach (VoiceMessage.Party findContact in partyList)
                    {
                        ResolvedContact resolvedContact = new ResolvedContact(findContact, Text.Length);
                        m_listResolvedContacts.Add(resolvedContact);

                        ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]SetResolvedContacts: added contact=" + resolvedContact.DisplayName + " StartPos=" + resolvedContact.StartPosition);
                        Text = Text + resolvedContact.DisplayName + "; ";
                    }

                    Font underlineFont = new Font(Font, FontStyle.Underline);
                    {
                        foreach (ResolvedContact resolvedContact in m_listResolvedContacts)
                        {
                            SelectionStart = resolvedContact.StartPosition;
                            SelectionLength = resolvedContact.DisplayName.Length;
                            SelectionFont = underlineFont;
                            SelectedText = resolvedContact.DisplayName;
                        }
                    }

                    SelectionFont = this.Font;
                    SelectionStart = this.Text.Length;
                    SelectionLength = 0;
                }
            }
            finally
            {
                this.ResumeLayout();
            }
            m_sLastText = Text;
            m_bModifyingText = false;
        }

        /// <summary>
        /// Use this method when forwarding a voice message.  The function
        /// resolves the contact user to be forwarded to.
        /// </summary>
        public void SetResolvedContacts(BuddyData[] arrayBuddyData)
        {
            m_listResolvedContacts.Clear();
            m_bModifyingText = true;

            SuspendLayout();

            try
            {
                Text = string.Empty;

                if (arrayBuddyData != null)
                {
                    foreach (BuddyData findBuddyData in arrayBuddyData)
                    {
                        // Only buddies that support the mailbox feature become contacts; the
                        // others add no text, so offsets stay contiguous.
                        if (findBuddyData.AllFeaturesSupported(BuddyData.BuddyFeatures.Mailbox) == true)
                        {
                            ResolvedContact resolvedContact = new ResolvedContact(findBuddyData, Text.Length);
                            m_listResolvedContacts.Add(resolvedContact);

                            ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]SetResolvedContacts: added contact=" + resolvedContact.DisplayName + " StartPos=" + resolvedContact.StartPosition);
                            Text = Text + resolvedContact.DisplayName + "; ";
                        }
                    }

                    Font underlineFont = new Font(Font, FontStyle.Underline);
                    {
                        foreach (ResolvedContact resolvedContact in m_listResolvedContacts)
                        {
                            SelectionStart = resolvedContact.StartPosition;
                            SelectionLength = resolvedContact.DisplayName.Length;
                            SelectionFont = underlineFont;
                            SelectedText = resolvedContact.DisplayName;
                        }
                    }

                    SelectionFont = this.Font;
                    SelectionStart = this.Text.Length;
                    SelectionLength = 0;
                }
            }
            finally
            {
                this.ResumeLayout();
            }
            m_sLastText = Text;
            m_bModifyingText = false;
        }


        /// <summary>
        /// Main path for user edits. It compares the new text with m_sLastText. Growth is treated
        /// as an insertion just before the caret and shrinkage as a removal at the caret; either
        /// way it shifts offsets and passes the token before the caret to the logic. A change that
        /// keeps the same length, such as overtyping one selected character, sends nothing.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (m_bModifyingText == true)
            {
                return;
            }
  
            // String.Compare with no flags is an ordinal-aware, case-sensitive compare, so a
            // case-only change counts as a change.
            bool bTextChanged = !(String.Compare(m_sLastText, this.Text) == 0);

            // A copy is kept because m_sLastText is overwritten on the next line, before the diff
            // is computed.
            string sLastTextCopy = (string)m_sLastText.Clone();   // Save it so we can diff after the end of 'try'
            m_sLastText = Text;

            try
            {
                if ((bTextChanged == true) && (m_qdLogic != null))
                {
                    // Emptying the box drops every resolved contact and closes the match popup,
                    // because no offsets remain valid.
                    if (Text.Length == 0)
                    {
                        m_listResolvedContacts.Clear();
                        ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickMailboxChooser]OnTextChanged: cleared all entries from list");
                        m_qdLogic.CloseMatchWindow();
                        return;
                    }

                    if (sLastTextCopy.Length > 0)
                    {
                        if (sLastTextCopy.Length < Text.Length)
                        {
                            // Characters have been inserted
                            int nAmountInserted = Text.Length - sLastTextCopy.Length;
                            // When this event fires the caret sits after the inserted text, so the
                            // insertion began nAmountInserted characters earlier. Example: "Ann;
                            // B" becomes "Ann; Bo" with the caret at 7, so one character was
                            // inserted at 6 and sInserted is "o".
                            int selectionStartInserted = this.SelectionStart - nAmountInserted;
                            string sInserted = this.Text.Substring(selectionStartInserted, nAmountInserted);
                            if (m_listResolvedContacts.Count > 0)
                            {
                                // Contacts starting at or after the insertion point move right by
                                // the inserted count; earlier ones stay put.
                                AdjustResolvedContactsPositions(selectionStartInserted, nAmountInserted);
                            }

                            int nTokenSemiBefore;
                            int nTokenSemiAfter;
                            // The token is everything after the last ';' before the caret, leading
                            // space included: " Bo" for "Ann; Bo".
                            string sToken = GetContactTokenFromString(Text.Substring(0, SelectionStart), out nTokenSemiBefore, out nTokenSemiAfter);
                            if (string.IsNullOrEmpty(sToken))
                            {
                                // When the caret is right after a ';' the token is empty, so the
                                // inserted text is sent instead.
                                sToken = sInserted;
                            }
                            m_qdLogic.OnTextChanged(Text, sToken);
                        }
                        else if (sLastTextCopy.Length > Text.Length)
                        {
                            // Characters have been removed
                            int nAmountRemoved = sLastTextCopy.Length - Text.Length;

                            string strTokenRemaining = string.Empty;

                            if (m_listResolvedContacts.Count > 0)
                            {
                                // After a removal the caret is at the point where text vanished,
                                // so contacts starting at or after it move left by the removed
                                // count.
                                AdjustResolvedContactsPositions(SelectionStart, -nAmountRemoved);
                            }
                            
                            int nTokenSemiBefore;
                            int nTokenSemiAfter;
                            strTokenRemaining = GetContactTokenFromString(Text.Substring(0, SelectionStart), out nTokenSemiBefore, out nTokenSemiAfter);

                            m_qdLogic.OnTextChanged(Text, strTokenRemaining);
                        }
                    }
                    else
                    {
                        // Empty baseline, as after a drop or on the first character typed. The
                        // token is taken between the semicolons around the caret in the whole
                        // text, and the whole text is used when there are no semicolons.
                        int nSemiBefore;
                        int nSemiAfter;
                        string sCurrentToken = GetCurrentToken(out nSemiBefore, out nSemiAfter);
                        if (string.IsNullOrEmpty(sCurrentToken))
                        {
                            sCurrentToken = Text;
                        }
                        m_qdLogic.OnTextChanged(Text, sCurrentToken);
                    }
                    
                    m_sLastText = Text;
                }

            }
            catch (Exception ex)
            {
                // Exceptions are traced and swallowed so a failed lookup never escapes the
                // TextChanged event.
                ShoreTrace.TraceLn("[QuickDialerMailboxChooser]OnTextChanged: EXCEPTION msg=" + ex.Message);
                ShoreTrace.TraceLn("[QuickDialerMailboxChooser]OnTextChanged: EXCEPTION stacktrace=" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Keeps the popup's selected item when the token equals its extension exactly or its name
        /// ignoring case. Otherwise it builds a new ContactItem from the token, so every non-null
        /// token yields a contact.
        /// </summary>
        private ContactItem GetTokenContact(ContactItem selectedContactItem, string sToken)
        {
            if (selectedContactItem != null)
            {
                if ((String.Compare(sToken, selectedContactItem.Extension) == 0) ||(String.Compare(sToken, selectedContactItem.Name, true) == 0))
                {
                    return selectedContactItem;
                }
            }
            return new ContactItem(sToken, true, sToken);
        }

        /// <summary>
        /// Returns the text between the nearest ';' before the caret and the nearest ';' at or
        /// after it. Example: "Ann; Bob; " with the caret at 7 gives " Bob" (semicolons at 3 and
        /// 8). It returns null when no ';' is on either side.
        /// </summary>
        private string GetCurrentToken(out int nSemiBefore, out int nSemiAfter)
        {
            nSemiAfter = -1;
            nSemiBefore = -1;
            if ((string.IsNullOrEmpty(Text) == false) && (SelectionStart >= 0))
            {
                if ((SelectionStart - 1) >= 0)
                {
                    nSemiBefore = Text.LastIndexOf(';', SelectionStart - 1);
                }
                if (SelectionStart <= Text.Length)
                {
                    nSemiAfter = Text.IndexOf(';', SelectionStart);
                }
                if (nSemiBefore >= 0)
                {
                    if (nSemiAfter >= 0)
                    {
                        return Text.Substring(nSemiBefore + 1, nSemiAfter - nSemiBefore - 1);
                    }
                    else
                    {
                        return Text.Substring(nSemiBefore + 1);
                    }
                }
                else if (nSemiAfter >= 0)
                {
                    return Text.Substring(0, nSemiAfter);
                }
            }
            return null;
        }
        /// <summary>
        /// Meant for text cut off at the caret. nSemiBefore is the last ';', so the forward search
        /// after it finds none and nSemiAfter stays -1 whenever a ';' exists. The result is
        /// therefore whatever follows the last ';' (" Bo" for "Ann; Bo", "" for "Ann;"), the whole
        /// string when it has no ';', or empty for null or empty input.
        /// </summary>
        private string GetContactTokenFromString(string strText, out int nSemiBefore, out int nSemiAfter)
        {
            string strToken = string.Empty;
            nSemiAfter = -1;
            nSemiBefore = -1;
            if (string.IsNullOrEmpty(strText) == false)
            {
                if (strText.Contains(";") == true)
                {
                    nSemiBefore = strText.LastIndexOf(';', strText.Length - 1);
                    nSemiAfter = strText.IndexOf(';', nSemiBefore + 1);
                    if (nSemiBefore >= 0)
                    {
                        if (nSemiAfter >= 0)
                        {
                            strToken = strText.Substring(nSemiBefore + 1, nSemiAfter - nSemiBefore - 1);
                        }
                        else
                        {
                            strToken = strText.Substring(nSemiBefore + 1);
                        }
                    }
                    else if (nSemiAfter >= 0)
                    {
                        strToken = strText.Substring(0, nSemiAfter);
                    }
                }
                else
                {
                    strToken = strText;
                }
            }
            return strToken;
        }
        #endregion
            

        #region Drag and Drop
        
        /// <summary>
        /// Dragged strings are accepted as a copy when the source allows copying; other data keeps
        /// whatever effect the base sets.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(string)))
            {
                e.Effect = e.AllowedEffect & DragDropEffects.Copy;
            }
            
            base.OnDragOver(e);
        }

        /// <summary>
        /// A dropped non-empty string replaces the whole text. Resolved contacts, the highlight and
        /// the baseline are discarded first, so OnTextChanged takes its empty-baseline branch and
        /// looks up the dropped text.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(string)))
            {
                string strData = ((string)e.Data.GetData(typeof(string))).ToString();

                if (!string.IsNullOrEmpty(strData))
                {
                    m_qdLogic.ProcessTextChange = true;
                    m_listResolvedContacts.Clear();
                    m_highlightedContact = null;
                    m_sLastText = string.Empty;
                    this.Text = strData;
                }
            }

            base.OnDragDrop(e);
        }

        #endregion

        #region Public IQuickDialer methods
        /// <summary>
        /// No prompt is supported: the getter always returns empty and the setter does nothing.
        /// </summary>
        public string QuickDialerPrompt
        {
            get { return string.Empty; }
            set { }
        }

        /// <summary>
        /// On losing focus, any open match window is closed and the whole text is then validated
        /// against the popup's current selection. When the newly active window is this control's
        /// own handle the window is left open. Despite its name, bDontCloseWindow being true is
        /// what causes CloseMatchWindow to run.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);


            bool bDontCloseWindow = true;
            IntPtr wnd = Win32.ActiveWindow;

            ContactItem selectedContactItem = null;
            if (Win32.IsWindow(wnd))
            {
                if (wnd == Handle)
                {
                    bDontCloseWindow = false;
                }
                else
                {
                    if (m_qdLogic != null)
                    {
                        selectedContactItem = m_qdLogic.GetCurrentSelection();
                        // For any other real window, the logic decides from that window whether
                        // the popup gets closed here.
                        bDontCloseWindow = m_qdLogic.OnLostFocus(wnd);
                    }
                }
            }

            if (bDontCloseWindow == true)
            {
                if (m_qdLogic != null)
                {
                    selectedContactItem = m_qdLogic.GetCurrentSelection();
                    m_qdLogic.CloseMatchWindow();
                }
            }
            // Validation runs on every focus loss, even when no popup item was selected, in which
            // case unresolved tokens become new ContactItems built from their text.
            ValidateContacts(selectedContactItem);
        }

        public event QuickDialerActionEventHandler QuickDialerActionEvent;

        /// <summary>
        /// Each On... method raises its event only when handlers are attached; the public Do...
        /// methods below are the entry points that the logic calls.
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
        public bool KeyNavigating
        {
            get { return ((m_qdLogic != null) && m_qdLogic.KeyNavigating); }
        }

        public Control Control
        {
            get { return this; }
        }

        public bool SelectSingleContacts
        {
            get { return ((m_qdLogic != null) && m_qdLogic.SelectSingleContacts); }
            set { if (m_qdLogic != null) { m_qdLogic.SelectSingleContacts = value; } }
        }

        public int DefaultMatchWindowHeight
        {
            // 300 is returned once the logic has been disposed.
            get { if (m_qdLogic != null) { return m_qdLogic.DefaultMatchWindowHeight; } else { return 300; } }
            set { if (m_qdLogic != null) { m_qdLogic.DefaultMatchWindowHeight = value; } }
        }

        public bool UseMatchWindow
        {
            get { return ((m_qdLogic != null) && m_qdLogic.UseMatchWindow); }
            set { if (m_qdLogic != null) { m_qdLogic.UseMatchWindow = value; } }
        }

        public QuickDialerFilter QuickDialerFilter
        {
            get { if (m_qdLogic != null) { return m_qdLogic.QuickDialerFilter; } else { return QuickDialerFilter.None; } }
            set { if (m_qdLogic != null) { m_qdLogic.QuickDialerFilter = value; } }
        }

        /// <summary>
        /// An external match window is not supported: the getter is always null and assignments are
        /// ignored.
        /// </summary>
        public IQuickDialerListUI ExternalMatchWindow
        {
            get
            {
                return null;
            }
            set
            {
                return;
            }
        }

        public string TagForSkippingOutdatedRequests
        {
            get { return m_sTagForSkippingOutdatedRequests; }
            set { m_sTagForSkippingOutdatedRequests = value; }
        }

        /// <summary>
        /// Screen point one font height below the caret, so the match popup opens under the line
        /// being typed.
        /// </summary>
        public System.Drawing.Point MatchWndLocation
        {
            get
            {
                Point textPoint = this.GetPositionFromCharIndex(this.SelectionStart);
                textPoint.Y += this.Font.Height;
                return this.PointToScreen(textPoint);
            }
        }

        public void FakeKeyPress(char c)
        {
            if (m_qdLogic != null)
            {
                m_qdLogic.FakeKeyPress(this, c);
            }
        }

        /// <summary>
        /// Does nothing for this control.
        /// </summary>
        public void Execute() 
        {
    
        }

        /// <summary>
        /// Function buttons are never shown; the setter ignores its value.
        /// </summary>
        public bool ShowFunctionButtons 
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public void DoQuickDialerActionEvent(QuickDialerActionEventArgs e)
        {
            OnQuickDialerActionEvent(e);
        }

        /// <summary>
        /// Subscribers hear about the chosen contact first, and then the contact is written into
        /// the text in place of the typed token.
        /// </summary>
        public void DoQuickDialerContactActionEvent(QuickDialerContactActionEventArgs e)
        {
            OnQuickDialerContactActionEvent(e);
            ApplyQuickDialSelection(e.ContactItem);
        }

        /// <summary>
        /// A single match is applied immediately when the logic is set not to show a popup for a
        /// single match; the filter event is raised afterwards in every case.
        /// </summary>
        public void DoQuickDialerFilterEvent(QuickDialerFilterEventArgs e)
        {
            if ((m_qdLogic != null) && (m_qdLogic.SingleMatchShowPopup == false) && (e != null) &&
              (e.ListMatches != null) && (e.ListMatches.Count == 1))
            {
                ApplyQuickDialSelection(e.ListMatches[0]);
            }

            OnQuickDialerFilterEvent(e);
        }

        public void DoQuickDialerNavigationEvent(QuickDialerNavigationEventArgs e)
        {
            OnQuickDialerNavigationEvent(e);
        }

        /// <summary>
        /// No preparation is needed before the match window opens.
        /// </summary>
        public void BeforeShowMatchWindow()
        {
      
        }
        #endregion

        #region Member functions
        #region Resolved Contacts member functions

        /// <summary>
        /// Replaces the token before the caret with ci.Name underlined, makes sure "; " follows it,
        /// shifts later contacts and records the new one. Example: "Ann; bo" with the caret at 7
        /// and name "Bob": token " bo" trims to "bo", the ';' is at 3 and a space follows it, so
        /// the name starts at 5. The result is "Ann; Bob; " with Bob recorded at 5.
        /// </summary>
        private void ApplyQuickDialSelection(ContactItem ci)
        {          
            if ((ci != null) && (string.IsNullOrEmpty(ci.Name) == false))
            {
                ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]ApplyQuickDialSelection: Entry: contact=" + ci.Name + " SelectionStart=" + this.SelectionStart);
                m_bModifyingText = true;

                int nTokenSemiBefore;
                int nTokenSemiAfter;
                int nTextAdjustment = 0;
                int nTokenStartPosition = this.SelectionStart;
                string sToken = GetContactTokenFromString(Text.Substring(0, nTokenStartPosition), out nTokenSemiBefore, out nTokenSemiAfter);
                // With the caret at 0 or right after a ';' there is nothing to replace, so the
                // method leaves the text unchanged.
                if (string.IsNullOrEmpty(sToken))
                {
                    m_bModifyingText = false;
                    return;
                }
                // A null character array makes TrimStart remove leading white space.
                sToken = sToken.TrimStart(null);

                // The name starts at 0 when no ';' precedes it, and otherwise right after the ';',
                // skipping one space if present.
                if (nTokenSemiBefore == -1)
                {
                    this.SelectionStart = 0;
                }
                else if (this.Text[nTokenSemiBefore + 1] == ' ')
                {
                    this.SelectionStart = nTokenSemiBefore + 2;
                }
                else
                {
                    this.SelectionStart = nTokenSemiBefore + 1;
                }

                int nContactStartPosition = this.SelectionStart;

                this.SelectionLength = sToken.Length;
                Font underlineFont = new Font(this.Font, FontStyle.Underline);
                {
                    this.SelectionFont = underlineFont;
                }
                this.SelectedText = ci.Name;
                nTextAdjustment += ci.Name.Length;
                this.SelectionFont = this.Font;

                // After SelectedText is set the selection length is 0, so this step leaves the
                // caret just after the inserted name.
                this.SelectionStart += this.SelectionLength;
                this.SelectionLength = 0;

                // The name is not at the end: a ';' is added unless one already follows, then a
                // space unless one follows that. A missing space after the previous ';' is also
                // inserted, which moves this contact's start one to the right.
                if (this.SelectionStart < this.Text.Length)
                {
                    if (this.Text[this.SelectionStart] != ';')
                    {
                        this.SelectedText = ";";
                        nTextAdjustment++;
                    }
                    else
                    {
                        this.SelectionStart += 1;
                    }

                    if ((this.SelectionStart >= this.Text.Length) || (this.Text[this.SelectionStart] != ' '))
                    {
                        this.SelectedText = " ";
                        nTextAdjustment++;
                    }
                    if (nTokenSemiBefore >= 0)
                    {
                        if (this.Text[nTokenSemiBefore + 1].Equals(' ') == false)
                        {
                            this.SelectionStart = nTokenSemiBefore + 1;
                            this.SelectionLength = 0;
                            this.SelectedText = " ";
                            nTextAdjustment++;
                            nContactStartPosition++;
                        }
                    }
                    // Net shift for later contacts is the characters added minus the token
                    // replaced. Replacing "bo" with "Bob" and adding "; " gives 3 + 2 - 2 = 3.
                    nTextAdjustment -= sToken.Length;
                    AdjustResolvedContactsPositions(nContactStartPosition, nTextAdjustment);
                }
                else
                {
                    // At the end of the text no contacts follow, so the separator is appended
                    // without any offset adjustment.
                    this.SelectedText = "; ";
                    nTextAdjustment += 2;
                }


                // The new entry is added after the shift so its own start is not moved.
                AddContactToList(ci, nContactStartPosition);
              
                // The caret always ends up at the end of the text, whatever position the token
                // held.
                this.SelectionStart = this.Text.Length;
                this.SelectionLength = 0;

                m_sLastText = Text;
                m_bModifyingText = false;
            }
        }

        /// <summary>
        /// Used by ValidateContacts. A public contact's token is replaced by its name underlined
        /// and later contacts shift by the length difference. A private contact's typed text is
        /// left as it is but is still recorded at the same start.
        /// </summary>
        private ResolvedContact ApplyContact(ContactItem ci, string strSelectedText, int selectionStartingPos, int nPrevSemi, int nNextSemi)
        {
            ResolvedContact rc = null;
            if ((ci != null) && (string.IsNullOrEmpty(ci.Name) == false))
            {
                this.SelectionStart = selectionStartingPos;
                this.SelectionLength = strSelectedText.Length;
                if (ci.Private == false)
                {
                    Font underlineFont = new Font(this.Font, FontStyle.Underline);
                    {
                        this.SelectionFont = underlineFont;
                    }
                    this.SelectedText = ci.Name;
                    int nTextAdjustment = ci.Name.Length;
                    this.SelectionFont = this.Font;
                    nTextAdjustment -= strSelectedText.Length;

                    // Example: token "bob" becoming "Bob Smith" gives a shift of 9 - 3 = 6 for
                    // contacts at or after the start.
                    AdjustResolvedContactsPositions(selectionStartingPos, nTextAdjustment);
                }

                rc = AddContactToList(ci, selectionStartingPos);

                m_sLastText = Text;
            }

            return rc;
        }

        /// <summary>
        /// Adds numCharsToAdjust to every contact starting at or after the given index; use a
        /// negative count for deletions. Example: contacts at 0 and 5 with 2 characters inserted at
        /// 3 end up at 0 and 7.
        /// </summary>
        private void AdjustResolvedContactsPositions(int adjustStartingPosition, int numCharsToAdjust)
        {
            foreach (ResolvedContact rc in m_listResolvedContacts)
            {
                if (rc.StartPosition >= adjustStartingPosition)
                {
                    rc.StartPosition += numCharsToAdjust;
                }
            }
        }

        /// <summary>
        /// Creates a non-reply contact and inserts it before the first entry that starts after it,
        /// keeping the list in ascending order. An entry with an equal start stays ahead of the new
        /// one.
        /// </summary>
        private ResolvedContact AddContactToList(ContactItem contact, int startPosition)
        {
            ResolvedContact resolvedContact = new ResolvedContact(contact, startPosition, false);
            if (m_listResolvedContacts.Count == 0)
            {
                m_listResolvedContacts.Add(resolvedContact);
                ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]AddContactToList: contact[0]=" + resolvedContact.DisplayName + " startPos=" + resolvedContact.StartPosition);
            }
            else
            {
                int index = 0;
                bool bAdded = false;
                foreach (ResolvedContact rc in m_listResolvedContacts)
                {
                    if (rc.StartPosition > startPosition)
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]AddContactToList: insert contact[" + index + "]=" + resolvedContact.DisplayName + " startPos=" + resolvedContact.StartPosition);
                        m_listResolvedContacts.Insert(index, resolvedContact);
                        bAdded = true;
                        break;
                    }
                    index++;
                }
                if (!bAdded)
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]AddContactToList: add contact=" + resolvedContact.DisplayName + " startPos=" + resolvedContact.StartPosition);
                    m_listResolvedContacts.Add(resolvedContact);
                }
            }

            return resolvedContact;
        }

        /// <summary>
        /// A click anywhere in the box closes the match popup.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (m_qdLogic != null)
            {
                m_qdLogic.CloseMatchWindow();
            }
        }


        /// <summary>
        /// Returns the live list itself, so changes made by the caller affect the control's
        /// tracking.
        /// </summary>
        public List<ResolvedContact> GetResolvedContactsList()
        {
            return m_listResolvedContacts;
        }

        /// <summary>
        /// Converts the list of ResolvedContacts of this control into the MessageRecipientList format used by the
        /// MessageComposeForm and MessageLogic classes.
        /// NOTE: ResolvedContacts which are the same are coalesced (do not appear twice).
        /// </summary>
        /// <returns>Dictionary of Message Recipients.  The string key is the Contact name. The List value is the 
        /// the list of extension numbers</returns>
        public Dictionary<string, List<string>> GetMessageRecipientList()
        {
            // Example: two entries named "Ann" with numbers 100 and 200 give Ann → [100, 200]; a
            // repeated number under the same name appears once. Numbers keep the order of the
            // list.
            Dictionary<string, List<string>> messageRecipientList = new Dictionary<string, List<string>>();

            foreach (ResolvedContact rc in m_listResolvedContacts)
            {
                if (!messageRecipientList.ContainsKey(rc.DisplayName))
                {
                    messageRecipientList.Add(rc.DisplayName, new List<string>());
                    messageRecipientList[rc.DisplayName].Add(rc.ContactNumber);
                }
                else
                {
                    bool bFound = false;
                    foreach (string strExtension in messageRecipientList[rc.DisplayName])
                    {
                        if (strExtension == rc.ContactNumber)
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (bFound == false)
                    {
                        messageRecipientList[rc.DisplayName].Add(rc.ContactNumber);
                    }
                }
            }

            return messageRecipientList;
        }
        #endregion

        #region Windows event handlers
        /// <summary>
        /// Trims the token. A blank token yields null, which ValidateContacts treats as failure;
        /// any other token yields a contact through GetTokenContact.
        /// </summary>
        private ContactItem ValidateToken(ContactItem selectedContactItem, string strToken)
        {
            ContactItem ciRet = null;
            string sCurrent = strToken.Trim();
            if (string.IsNullOrEmpty(sCurrent))
            {
                return ciRet;
            }
           ciRet = GetTokenContact(selectedContactItem, sCurrent);
           return ciRet;
        }

        /// <summary>
        /// Walks the text one ';'-separated token at a time. A token whose first non-space
        /// character matches a resolved contact's start is kept; any other is resolved and written
        /// in through ApplyContact. The text after the last ';' is handled last and gets "; "
        /// appended when its name reaches the end. It returns false on a blank token such as ";;"
        /// or a leading ";", and when already running.
        /// </summary>
        public bool ValidateContacts(ContactItem selectedContactItem)
        {
            if (m_bValidatingNow == false)
            {
                m_bValidatingNow = true;
                bool bRet = true;
                m_bModifyingText = true;


                SuspendLayout();
                try
                {
                    using (Font underLine = new Font(this.Font, FontStyle.Underline))
                    {
                        int nPrevSemi = -1;
                        int nNextSemi = Text.IndexOf(';'); ;
                        int currentContactIndex = -1;
                        string strSelectedText;
                        int tokenAdjustment;
                        int selectionStartingPos;
                        ResolvedContact rc = null;


                        // The loop ends at the first blank token or when no further ';' is found.
                        while ((bRet == true) && (nNextSemi >= 0))
                        {
                            this.SelectionStart = nPrevSemi + 1;
                            this.SelectionLength = nNextSemi - this.SelectionStart;
                            strSelectedText = this.SelectedText;
                            // Leading spaces are trimmed and counted in tokenAdjustment, so
                            // selectionStartingPos points at the token's first real character,
                            // matching how StartPosition values are recorded.
                            strSelectedText = strSelectedText.TrimStart(null);

                            tokenAdjustment = this.SelectedText.Length - strSelectedText.Length;
                            selectionStartingPos = this.SelectionStart + tokenAdjustment;
                            rc = null;
                            int nCheckIndex = 0;
                            // The search resumes after the last matched contact and stops once a
                            // contact starts beyond this token; this only works because the list
                            // is in ascending order.
                            if (m_listResolvedContacts.Count > 0)
                            {
                                if ((currentContactIndex + 1) < m_listResolvedContacts.Count)
                                {
                                    ResolvedContact rcCheck = null;
                                    nCheckIndex = currentContactIndex + 1;
                                    for (; nCheckIndex < m_listResolvedContacts.Count; ++nCheckIndex)
                                    {
                                        rcCheck = m_listResolvedContacts[nCheckIndex];
                                        if (selectionStartingPos == rcCheck.StartPosition)
                                        {
                                            rc = rcCheck;
                                            currentContactIndex = nCheckIndex;
                                            break;
                                        }
                                        else if (rcCheck.StartPosition > selectionStartingPos)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            if (rc == null)
                            {
                                // No contact begins here, so the token is resolved, either to the
                                // popup selection or to a contact built from its text.
                                ContactItem ci = ValidateToken(selectedContactItem, strSelectedText);
                                if (ci == null)
                                {
                                    bRet = false;
                                }
                                else
                                {
                                    rc = ApplyContact(ci, strSelectedText, selectionStartingPos, nPrevSemi, nNextSemi);
                                }
                            }

                            if (bRet == true)
                            {                               
                                // The next token starts after this contact's name. In "Ann; Bob; "
                                // Ann ends at 3, the following ';' is searched from 4, and it is
                                // found at 8.
                                nPrevSemi = selectionStartingPos + rc.DisplayName.Length;
                                if (nPrevSemi + 1 < this.Text.Length)
                                {
                                    nNextSemi = Text.IndexOf(';', nPrevSemi + 1);
                                }
                                else
                                {
                                    nNextSemi = -1;
                                }
                            }
                        }

                        // Handles the text after the last separator, for example " bob" in "Ann;
                        // bob"; an empty or all-space tail is skipped.
                        if (bRet == true)
                        {
                            this.SelectionStart = nPrevSemi + 1;
                            this.SelectionLength = this.Text.Length - this.SelectionStart;
                            strSelectedText = this.SelectedText;
                            strSelectedText = strSelectedText.TrimStart(null);

                            tokenAdjustment = this.SelectedText.Length - strSelectedText.Length;
                            selectionStartingPos = this.SelectionStart + tokenAdjustment;
                            if (strSelectedText.Length > 0)
                            {
                                ContactItem ci = ValidateToken(selectedContactItem, strSelectedText);
                                if (ci == null)
                                {
                                    bRet = false;
                                }
                                else
                                {
                                    rc = ApplyContact(ci, strSelectedText, selectionStartingPos, nPrevSemi, nNextSemi);
                                    // Once the applied name reaches the end of the text, "; " is
                                    // appended in the plain font so the next entry starts clean.
                                    if ((selectionStartingPos + rc.DisplayName.Length) >= this.Text.Length)
                                    {
                                        this.SelectionFont = this.Font;
                                        this.SelectionStart = this.Text.Length;
                                        this.SelectionLength = 0;
                                        this.SelectedText = "; ";
                                        m_sLastText = Text;         
                                    }
                                }
                            }
                        }
                        this.SelectionStart = this.Text.Length;
                    }
                }
                finally
                {
                    // The guard is cleared in finally so a thrown exception cannot leave
                    // validation disabled for good.
                    this.ResumeLayout();
                    m_bValidatingNow = false;
                }
                m_bModifyingText = false;
                return bRet;
            }
            return false;
        }
        #endregion

        #region keystroke event handlers
        /// <summary>
        /// While the match popup is shown, Up and Down move its selection, Return applies the
        /// selected contact and closes the popup, and Escape just closes it. Every other key, and
        /// every key when no popup is shown, goes to the base handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool bKeyHandled = false;
            if ((m_qdLogic != null) && (m_qdLogic.ShowingMatchWindow))
            {
                switch (keyData)
                {
                    case Keys.Up:
                    case Keys.Down:
                        m_qdLogic.AdvanceItemSelection(keyData == Keys.Down);
                        m_qdLogic.KeyNavigating = true;
                        bKeyHandled = true;
                        break;
                    case Keys.Return:
                        ApplyQuickDialSelection(m_qdLogic.GetCurrentSelection());
                        m_qdLogic.CloseMatchWindow();
                        bKeyHandled = true;
                        break;
                    case Keys.Escape:
                        m_qdLogic.CloseMatchWindow();
                        bKeyHandled = true;
                        break;
                    default:
                        break;
                }
            }

            if (bKeyHandled == false)
            {
                bKeyHandled = base.ProcessDialogKey(keyData);
            }

            return bKeyHandled;
        }

        /// <summary>
        /// While the popup is shown, returning false for these four keys keeps them from being
        /// handled as ordinary text input, so they reach ProcessDialogKey instead.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Return:
                case Keys.Escape:
                case Keys.Up:
                case Keys.Down:
                    if ((m_qdLogic != null) && m_qdLogic.ShowingMatchWindow)
                    {
                        return false;
                    }
                    else
                    {
                        return base.IsInputKey(keyData);
                    }
                case Keys.Right:
                default:
                    return base.IsInputKey(keyData);
            }
        }

        /// <summary>
        /// Runs only when resolved contacts exist. Arrows step over whole names, Back and Delete
        /// remove whole contacts, and space drops the highlight. Any other plain key pressed on a
        /// highlighted contact deletes that contact, so the typed character replaces it. Exceptions
        /// are traced and swallowed.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                if (m_listResolvedContacts.Count > 0)
                {
                    if (e.KeyData == Keys.Left)
                    {
                        ResolvedContact selectedContact = null;
                        if (m_highlightedContact != null)
                        {
                            selectedContact = m_highlightedContact;
                            RemoveHighlight();
                        }
                        else
                        {
                            int index = 0;
                            foreach (ResolvedContact rc in m_listResolvedContacts)
                            {
                                // Left: with the caret inside a name or at its end, the caret is
                                // set one past the name's start, so the key's own one-character
                                // move lands on the start. Example: name at 5 with length 3 and
                                // the caret at 7 gives 6, and the move ends at 5.
                                if ((SelectionStart - 1 >= rc.StartPosition) && (SelectionStart <= rc.StartPosition + rc.DisplayName.Length))
                                {
                                    selectedContact = rc;
                                    break;
                                }
                                ++index;
                            }
                        }
                        if (selectedContact != null)
                        {
                            SelectionStart = selectedContact.StartPosition + 1;
                            SelectionLength = 0;
                        }
                    }
                    else if (e.KeyData == Keys.Right)
                    {
                        ResolvedContact selectedContact = null;
                        if (m_highlightedContact != null)
                        {
                            selectedContact = m_highlightedContact;
                            RemoveHighlight();
                        }
                        else
                        {
                            int index = 0;
                            foreach (ResolvedContact rc in m_listResolvedContacts)
                            {
                               
                                // Right: with the caret at a name's start or inside it, the caret
                                // is set one before the end, so the default move lands just after
                                // the name. Example: start 5 with length 3 gives 7, and the move
                                // ends at 8.
                                if ((SelectionStart + 1 > rc.StartPosition) && (SelectionStart < rc.StartPosition + rc.DisplayName.Length))
                                {
                                    selectedContact = rc;
                                    break;
                                }
                                ++index;
                            }
                        }
                        if (selectedContact != null)
                        {
                            SelectionStart = selectedContact.StartPosition + selectedContact.DisplayName.Length - 1;
                            SelectionLength = 0;
                        }
                    }
                    else if (e.KeyData == Keys.Back)
                    {
                        ProcessBackKey(e);
                    }
                    else if (e.KeyData == Keys.Delete)
                    {
                        ProcessDeleteKey(e);
                    }
                    else if (e.KeyData == Keys.Space)
                    {
                        if (m_highlightedContact != null)
                        {
                            RemoveHighlight();
                        }
                    }
                    else if ((e.Control == false) && (e.Alt == false) && (e.KeyCode != Keys.ShiftKey) && (m_highlightedContact != null))
                    {
                        ResolvedContact highLightedContactCopy = m_highlightedContact;
                        RemoveHighlight();
                        ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]OnKeyDown: removing contact=" + highLightedContactCopy.DisplayName);
                        RemoveContact(highLightedContactCopy, false);

                        if (m_qdLogic != null)
                        {
                            m_qdLogic.CloseMatchWindow();
                        }
                    }
                }

                base.OnKeyDown(e);

                if (m_qdLogic != null)
                {
                    // Set after every key-down handled here, so the logic treats the resulting
                    // text change as user input.
                    m_qdLogic.ProcessTextChange = true;
                }
            }
            catch (Exception ex)
            {
                ShoreTrace.TraceLn("[QuickDialerMailboxChooser]OnKeyDown: EXCEPTION=" + ex.Message);
            }
        }

        /// <summary>
        /// With nothing selected, Back removes the highlighted contact (unless the caret is before
        /// it) or the contact the caret is inside or just after. The trailing ';' and spaces go
        /// with it, and the key is marked handled so no further character is deleted. A selection
        /// goes to DeleteSelectedText.
        /// </summary>
        private void ProcessBackKey(KeyEventArgs e)
        {
            if (this.SelectionLength == 0)
            {
                ResolvedContact selectedContact = null;
                if (m_highlightedContact != null)
                {
                    selectedContact = m_highlightedContact;
                    RemoveHighlight();
                    if (this.SelectionStart < selectedContact.StartPosition)
                    {
                        selectedContact = null;
                    }
                }
                else
                {
                    foreach (ResolvedContact rc in m_listResolvedContacts)
                    {
                        // Backspace deletes the character before the caret, so a caret at the
                        // name's end counts and a caret at its start does not.
                        if ((SelectionStart > rc.StartPosition) && (SelectionStart <= rc.StartPosition + rc.DisplayName.Length))
                        {
                            selectedContact = rc;
                            break;
                        }
                    }
                }

                if (selectedContact != null)
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]ProcessBackKey: removing contact=" + selectedContact.DisplayName);
                    RemoveContact(selectedContact, true);

                    if (m_qdLogic != null)
                    {
                        m_qdLogic.CloseMatchWindow();
                    }
                    e.Handled = true;
                    return;
                }
                else if (m_qdLogic != null)
                {
                    m_qdLogic.CloseMatchWindow();
                    return;
                }
            }
            else
            {
                DeleteSelectedText(e);
            }
        }

        /// <summary>
        /// Mirror of ProcessBackKey for Delete. A highlighted contact is removed wherever the caret
        /// is.
        /// </summary>
        private void ProcessDeleteKey(KeyEventArgs e)
        {
            if (this.SelectionLength == 0)
            {
                ResolvedContact selectedContact = null;
                if (m_highlightedContact != null)
                {
                    selectedContact = m_highlightedContact;
                    RemoveHighlight();
                }
                else
                {
                    foreach (ResolvedContact rc in m_listResolvedContacts)
                    {
                        // Delete removes the character after the caret, so a caret at the name's
                        // start counts and a caret at its end does not.
                        if ((SelectionStart >= rc.StartPosition) && (SelectionStart < rc.StartPosition + rc.DisplayName.Length))
                        {
                            selectedContact = rc;
                            break;
                        }
                    }
                }

                if (selectedContact != null)
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]ProcessDeleteKey: removing contact=" + selectedContact.DisplayName);
                    RemoveContact(selectedContact, true);

                    if (m_qdLogic != null)
                    {
                        m_qdLogic.CloseMatchWindow();
                    }
                    e.Handled = true;
                    return;
                }
                else if (m_qdLogic != null)
                {
                    m_qdLogic.CloseMatchWindow();
                    return;
                }
            }
            else
            {
                DeleteSelectedText(e);
            }
        }

        /// <summary>
        /// Widens a selection so that it covers every contact it touches, removes those contacts
        /// and the widened text, and marks the key handled. If no contact is touched it does
        /// nothing and the base deletes the selection. A whole-text selection also returns at once,
        /// and OnTextChanged clears the list once the text is empty.
        /// </summary>
        private void DeleteSelectedText(KeyEventArgs e)
        {
            // if the whole test is selected, don't need to worry about resolved contacts
            if (this.SelectionLength == this.Text.Length)
            {
                return ;
            }

            int deleteStart = this.SelectionStart;
            int deleteLength = this.SelectionLength;

            string strText = this.SelectedText;

            if (m_highlightedContact != null)
            {
                // A highlighted contact that starts before the selection pulls the start back to
                // the contact; its name length is added to the length.
                if (m_highlightedContact.StartPosition < this.SelectionStart)
                {
                    deleteStart = m_highlightedContact.StartPosition;
                    deleteLength += m_highlightedContact.DisplayName.Length;
                }
                RemoveHighlight();
            }

            int selectionEnd = deleteStart + deleteLength;

            List<ResolvedContact> deleteContactsList = new List<ResolvedContact>();
            foreach (ResolvedContact rc in m_listResolvedContacts)
            {
                // Three cases: the selection starts inside a name, so the start moves back to it;
                // it ends inside a name, so the end moves forward; or the name starts within the
                // range. Example: "Bob" at 5 with a selection starting at 6 of length 4 gives a
                // start of 5 and a length of 5.
                if ((deleteStart > rc.StartPosition) &&
                    (deleteStart < (rc.StartPosition + rc.DisplayName.Length)))
                {
                    deleteContactsList.Add(rc);
                    deleteLength += deleteStart - rc.StartPosition;
                    deleteStart = rc.StartPosition;
                }
                else if ((selectionEnd > rc.StartPosition) &&
                    (selectionEnd < (rc.StartPosition + rc.DisplayName.Length)))
                {
                    deleteContactsList.Add(rc);
                    deleteLength += ((rc.StartPosition + rc.DisplayName.Length) - selectionEnd);
                    selectionEnd = rc.StartPosition + rc.DisplayName.Length;
                }
                else if ((rc.StartPosition >= deleteStart) && (rc.StartPosition < selectionEnd))
                {
                    deleteContactsList.Add(rc);
                }
            }

            if (deleteContactsList.Count > 0)
            {
                m_bModifyingText = true;
                ResolvedContact deleteContactInfo;
                for (int deleteContactIndex = deleteContactsList.Count - 1; deleteContactIndex >= 0; deleteContactIndex--)
                {
                    deleteContactInfo = deleteContactsList[deleteContactIndex];
                    // Entries are removed by reference, so their position in the list does not
                    // matter.
                    m_listResolvedContacts.Remove(deleteContactInfo);

                    ShoreTrace.TraceLn(ShoreTrace.Flags.QuickDialPopup, "[QuickDialerMailboxChooser]DeleteSelectedText: removed contact=" + deleteContactInfo.DisplayName);
                }
                
                // Contacts at or after the deleted range move left by the deleted length; the
                // removed ones are already out of the list.
                AdjustResolvedContactsPositions(deleteStart, -deleteLength);
                this.SelectionStart = deleteStart;
                // The widened range is deleted directly, with the flag set so OnTextChanged skips
                // this edit.
                this.SelectionLength = deleteLength;
                this.SelectedText = "";
                m_sLastText = Text;
                m_bModifyingText = false;

                e.Handled = true;
            }
        }

        /// <summary>
        /// Clears the navigation state that Up and Down set in ProcessDialogKey.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (m_qdLogic != null)
            {
                m_qdLogic.KeyNavigating = false;
            }
        }

        #endregion

        #region Mouse Handlers
        /// <summary>
        /// A left press inside a name highlights the whole name with menu-highlight colors and
        /// records it as m_highlightedContact. The caret is then placed after the name, and the
        /// colors set on that empty selection are restored so typed text is not highlighted.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                if (m_listResolvedContacts.Count > 0)
                {
                    if (m_highlightedContact != null)
                    {
                        RemoveHighlight();
                    }

                    ResolvedContact selectedContact = null;
                    int index = 0;
                    foreach (ResolvedContact rc in m_listResolvedContacts)
                    {
                        if ((SelectionStart >= rc.StartPosition) && (SelectionStart < rc.StartPosition + rc.DisplayName.Length))
                        {
                            selectedContact = rc;
                            break;
                        }
                        ++index;
                    }

                    if (selectedContact != null)
                    {
                        Color saveBackColor = this.BackColor;
                        Color saveForeColor = this.ForeColor; ;

                        this.SelectionStart = selectedContact.StartPosition;
                        this.SelectionLength = selectedContact.DisplayName.Length;
                        this.SelectionBackColor = SystemColors.MenuHighlight;
                        this.SelectionColor = SystemColors.HighlightText;

                        m_highlightedContact = selectedContact;

                        this.SelectionStart = selectedContact.StartPosition + selectedContact.DisplayName.Length;
                        this.SelectionLength = 0;
                        // Setting colors on a zero-length selection sets the formatting for the
                        // next typed text, not for existing characters.
                        this.SelectionBackColor = saveBackColor;
                        this.SelectionColor = saveForeColor;
                    }
                }
            }
        }

        /// <summary>
        /// Repeats the OnMouseDown logic on release, using the caret position at that moment.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left)
            {
                if (m_listResolvedContacts.Count > 0)
                {
                    if (m_highlightedContact != null)
                    {
                        RemoveHighlight();
                    }

                    ResolvedContact selectedContact = null;
                    int index = 0;
                    foreach (ResolvedContact rc in m_listResolvedContacts)
                    {
                        if ((SelectionStart >= rc.StartPosition) && (SelectionStart < rc.StartPosition + rc.DisplayName.Length))
                        {
                            selectedContact = rc;
                            break;
                        }
                        ++index;
                    }

                    if (selectedContact != null)
                    {
                        Color saveBackColor = this.BackColor;
                        Color saveForeColor = this.ForeColor; ;

                        this.SelectionStart = selectedContact.StartPosition;
                        this.SelectionLength = selectedContact.DisplayName.Length;
                        this.SelectionBackColor = SystemColors.MenuHighlight;
                        this.SelectionColor = SystemColors.HighlightText;

                        m_highlightedContact = selectedContact;

                        this.SelectionStart = selectedContact.StartPosition + selectedContact.DisplayName.Length;
                        this.SelectionLength = 0;
                        this.SelectionBackColor = saveBackColor;
                        this.SelectionColor = saveForeColor;
                    }
                }
            }
        }
        #endregion

        #region OnKeyPress
        /// <summary>
        /// Resets the insertion font to plain after each key press so text typed next to an
        /// underlined name is not underlined.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (m_qdLogic != null)
            {
                m_qdLogic.ProcessTextChange = true;
            }
            this.SelectionFont = this.Font;
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Deletes the contact's name from the text and drops it from the list, shifting later
        /// contacts left. With bRemoveSemicolon it also removes the run of ';' and ' ' that
        /// follows. Example: in "Ann; Bob; " removing Ann deletes 5 characters and Bob moves from 5
        /// to 0.
        /// </summary>
        private void RemoveContact(ResolvedContact contact, bool bRemoveSemicolon)
        {
            // Remove contact from resolved contact list.
            m_bModifyingText = true;
            m_listResolvedContacts.Remove(contact);

            // remove the text including the semicolon,  at the end
            int removeContactStart = contact.StartPosition;
            this.SelectionStart = contact.StartPosition;
            int removeExtraChars = 0;
            if ((bRemoveSemicolon == true) && (Text.Length > contact.StartPosition + contact.DisplayName.Length))
            {
                for (int z = contact.StartPosition + contact.DisplayName.Length; z < Text.Length; ++z)
                {
                    if ((Text[z] != ';') && (Text[z] != ' '))
                    {
                        break;
                    }
                    removeExtraChars++;
                }
            }
            this.SelectionLength = contact.DisplayName.Length + removeExtraChars;
            this.SelectedText = "";
            AdjustResolvedContactsPositions(removeContactStart, -(contact.DisplayName.Length + removeExtraChars));
            
            m_sLastText = Text;
            m_bModifyingText = false;
        }

        /// <summary>
        /// Requires m_highlightedContact to be set. It redraws that name underlined in the normal
        /// colors, clears the field and puts back the caller's selection with the plain font for
        /// further typing.
        /// </summary>
        private void RemoveHighlight()
        {
            int saveSelectionStart = this.SelectionStart;
            int saveSelectionLength = this.SelectionLength;

            this.SelectionStart = m_highlightedContact.StartPosition;
            this.SelectionLength = m_highlightedContact.DisplayName.Length;
            this.SelectionFont = new Font(this.Font, FontStyle.Underline);
            this.SelectionBackColor = this.BackColor;
            this.SelectionColor = this.ForeColor;
            m_highlightedContact = null;

            this.SelectionStart = saveSelectionStart;
            this.SelectionLength = saveSelectionLength;
            this.SelectionFont = this.Font;
        }
        #endregion
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// DisposeHelper runs only on explicit disposal, after the designer components are released
        /// and before the base RichTextBox disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                DisposeHelper();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets vertical scroll bars and the 8.25-point Tahoma font that the underline fonts in
        /// this class are derived from.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // QuickDialerMailboxChooser
            // 
            this.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.Font = new System.Drawing.Font("Tahoma", 8.25f);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
