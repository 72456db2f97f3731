/*
 * Drives a modal dialog that loads a meeting's conference settings from an InspectorWrapper, lets
 * the user edit them, and validates them on OK or Set as Default. Property setters copy values
 * into controls and keep related controls in step. Some of that syncing is done by the
 * CheckedChanged handlers, which the setters trigger indirectly. OnLoad localizes all texts first,
 * then fills the controls from the inspector, falling back to Utils.Defaults for unset options,
 * and then fixes the layout. On OK the attendee grid is packed into the Attendees string. The
 * caller reads Attendees and the other properties after the dialog closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EvroTro.Tracing;
using EvroTro.PCM.UCBUtils;

using UCBAddIn.Properties;
using Utils = UCBAddIn.Utils;

namespace UCBAddIn
{
    public class MeetingForm : Form
    {
        /// <summary>
        /// Source of every value shown in OnLoad and of the attendee list; OnLoad dereferences it
        /// without a null check.
        /// </summary>
        InspectorWrapper _inspector;
        /// <summary>
        /// True while panelAdvanced is visible; ToggleAdvanced flips it after each show or hide.
        /// </summary>
        bool _bExpanded;
        /// <summary>
        /// Set once panel6 has been shifted up for the web-disabled layout, so repeated expands do
        /// not shift it again.
        /// </summary>
        bool _moved;

        #region Properties

        string _Attendees;


        public string LeaderCode
        {
            get { return _textLeaderCode.Text; }
            set
            {
                _textLeaderCode.Text = value;
            }
        }

        public string LeaderURL
        {
            get { return _textLeaderURL.Text; }
            set
            {
                _textLeaderURL.Text = value;
                // The tooltip repeats the whole link, which stays readable even when the box is
                // too narrow to show it.
                _toolTip.SetToolTip(_textLeaderURL, value); // full url
            }
        }

        public string ParticipantCode
        {
            get { return _textPartCode.Text; }
            set
            {
                _textPartCode.Text = value;
            }
        }

        public string ParticipantURL
        {
            get { return _textPartURL.Text; }
            set
            {
                _textPartURL.Text = value;
                _toolTip.SetToolTip(_textPartURL, value); // full url
            }
        }

        public string CallbackNumber
        {
            get { return _textNumber.Text; }
            set
            {
                _textNumber.Text = value;
            }
        }

        public bool IsPrivate
        {
            get { return _checkPrivate.Checked; }
            set { _checkPrivate.Checked = value; }
        }

        public string MeetingPassword
        {
            get 
            {
                return _textPwd.Text;
            }
            set { _textPwd.Text = value; }
        }

        /// <summary>
        /// Collaborative takes precedence over the two radio buttons. Collaborative always forces
        /// the open radio, so reading back a collaborative setting never reports normal.
        /// </summary>
        public MeetingItem.MeetingType MeetingType
        {
            get
            {
                if (_checkCollaborative.Checked)
                    return MeetingItem.MeetingType.Panel;
                else if (_radioNormal.Checked)
                    return MeetingItem.MeetingType.Normal;
                else
                    return MeetingItem.MeetingType.Open;
            }
            set
            {
                switch (value)
                {
                    case MeetingItem.MeetingType.Normal:
                        // Clearing the checkbox first fires CheckCollaborative_CheckedChanged,
                        // which re-enables the normal radio and shows the role column again; the
                        // setter itself never touches that column.
                        _checkCollaborative.Checked = false;
                        _radioNormal.Enabled = true;
                        _radioNormal.Checked = true;
                        _dataGridAttendees.ForeColor = System.Drawing.Color.Black;
                        _dataGridAttendees.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
                        break;

                    case MeetingItem.MeetingType.Open:
                        _checkCollaborative.Checked = false;
                        _radioOpen.Checked = true;
                        _radioNormal.Enabled = true;
                        _dataGridAttendees.ForeColor = System.Drawing.Color.Black;
                        _dataGridAttendees.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
                        break;

                    case MeetingItem.MeetingType.Panel:
                        // Checking the box fires CheckCollaborative_CheckedChanged, which hides
                        // the role column (index 2) in addition to the greying done here.
                        _checkCollaborative.Checked = true;
                        _radioOpen.Checked = true;
                        _radioNormal.Enabled = false;
                        _dataGridAttendees.ForeColor = System.Drawing.Color.Gray;
                        _dataGridAttendees.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Gray;
                        break;
                }
            }
        }


        public bool MuteOnEntry
        {
            get { return _checkMute.Checked; }
            set { _checkMute.Checked = value; }
        }

        public bool CanSeeOthers
        {
            get { return _checkSeeOthers.Checked; }
            set { _checkSeeOthers.Checked = value; }
        }

        public bool CanMessageOthers
        {
            get { return false;}
            set { }
        }

        /// <summary>
        /// Both radios sit in panel7 and are mutually exclusive, so false is expressed by checking
        /// the automatic radio.
        /// </summary>
        public bool MustPress1
        {
            get { return _radioPress1ToEnterAudio.Checked; }
            set
            {
                if (value)
                {
                    _radioPress1ToEnterAudio.Checked = true;
                }
                else
                {
                    _radioAutomaticallyAddedToAudio.Checked = true;
                }
            }
        }

        public MeetingItem.AudioFeedback AudioFeedback
        {
            get
            {
                // Detailed needs both the announce box and the names radio; announce with the tone
                // radio gives tone; no announce gives none.
                if (_checkAnnounceParticipants.Checked)
                    if (_radioPlayNames.Checked)
                        return MeetingItem.AudioFeedback.PlayNames;
                    else
                        return MeetingItem.AudioFeedback.PlayTone;

                return MeetingItem.AudioFeedback.None;
            }
            set
            {
                switch (value)
                {
                    case MeetingItem.AudioFeedback.None:
                        _checkAnnounceParticipants.Checked = false;
                        _radioPlayTone.Enabled = false;
                        _radioPlayNames.Enabled = false;
                        break;

                    case MeetingItem.AudioFeedback.PlayNames:
                        // Setting the checkbox fires CheckAnnounceParticipants_CheckedChanged,
                        // which selects the tone radio; the names radio is checked afterwards so
                        // that default is overridden.
                        _checkAnnounceParticipants.Checked = true;
                        _radioPlayTone.Enabled = true;
                        _radioPlayNames.Enabled = true;
                        _radioPlayNames.Checked = true;
                        break;

                    case MeetingItem.AudioFeedback.PlayTone:
                        _checkAnnounceParticipants.Checked = true;
                        _radioPlayTone.Enabled = true;
                        _radioPlayTone.Checked = true;
                        _radioPlayNames.Enabled = true;
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Chains with a null inspector; OnLoad reads _inspector, so a form built this way cannot
        /// be shown.
        /// </summary>
        private MeetingForm() : this(null) { }

        public MeetingForm(InspectorWrapper inspector)
        {
            InitializeComponent();

            // Save fields
            _inspector = inspector;
        }

        #region Meeting Properties

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Giving the link boxes and grid the form's back colour makes them blend into the
            // dialog.
            _textLeaderURL.BackColor = BackColor;
            _textPartURL.BackColor = BackColor;
            _dataGridAttendees.BackgroundColor = BackColor;
            _dataGridAttendees.GridColor = BackColor;
            _dataGridAttendees.CellClick += _dataGridAttendees_CellClick;

            // Localize LITERALS
            Text = LocalizableStrings.FormTitle;
            _labelLeaderCode.Text = LocalizableStrings.HostCode;
            _labelPartCode.Text = LocalizableStrings.PartCode;
            _labelCallback.Text = LocalizableStrings.CallbackNumber;
            _labelAdvanced.Text = LocalizableStrings.AdvancedOptions;
            _labelPrivacy.Text = LocalizableStrings.Privacy;
            _checkPrivate.Text = LocalizableStrings.PrivacyPrivateMeeting;
            _labelMeetingType.Text = LocalizableStrings.MeetingType;
            _checkCollaborative.Text = LocalizableStrings.MeetingTypeCollaborative;
            _toolTip.SetToolTip(_checkCollaborative, LocalizableStrings.TipMeetingTypeCollaborative);
            _radioOpen.Text = LocalizableStrings.MeetingTypeOpen;
            _radioNormal.Text = LocalizableStrings.MeetingTypeNormal;
            _labelParticipants.Text = LocalizableStrings.Participants;
            _checkAnnounceParticipants.Text = LocalizableStrings.ParticipantsAnnounceArrival;
            _radioPlayTone.Text = LocalizableStrings.AudioPrefTone;
            _toolTip.SetToolTip(_radioPlayTone, LocalizableStrings.TipAudioTone);
            _radioPlayNames.Text = LocalizableStrings.AudioPrefDetailed;
            _toolTip.SetToolTip(_radioPlayNames, LocalizableStrings.TipAudioDetailed);
            _checkMute.Text = LocalizableStrings.ParticipantsMuteOnEntry;
            _checkSeeOthers.Text = LocalizableStrings.ParticipantsCanSeeOthers;
            _toolTip.SetToolTip(_checkSeeOthers, LocalizableStrings.TipParticipantsCanSeeOthers);
            _labelDialingOut.Text = LocalizableStrings.ParticipantsDialingOutTo;
            _radioPress1ToEnterAudio.Text = LocalizableStrings.ParticipantsMustPress1;
            _radioAutomaticallyAddedToAudio.Text = LocalizableStrings.ParticipantsAutomaticallyAddedToAudio;
            _buttonSetDefault.Text = LocalizableStrings.ButtonSetDefault;
            _buttonOK.Text = LocalizableStrings.ButtonOK;
            _buttonCancel.Text = LocalizableStrings.ButtonCancel;

            // Called with null arguments to bring dependent controls in line with the checked
            // states set in InitializeComponent. Collaborative and announce start checked there,
            // private starts unchecked. The password is assigned later, so the clear in
            // CheckPrivate_CheckedChanged cannot erase it.
            CheckPrivate_CheckedChanged(null, null);

            CheckCollaborative_CheckedChanged(null, null);

            CheckAnnounceParticipants_CheckedChanged(null, null);

            // Transfer defaults
            _textNumber.Text = Utils.Defaults.CallbackNumber;

            // Transfer current meeting item properties
            LeaderCode              = _inspector.LeaderCode;
            LeaderURL               = _inspector.LeaderURL;
            ParticipantCode         = _inspector.ParticipantCode;
            ParticipantURL          = _inspector.ParticipantURL;
            CallbackNumber          = _inspector.CallbackNumber;
            // Nullable inspector options fall back to the saved defaults only when the meeting has
            // no value of its own.
            MeetingType             = _inspector.MeetingType    ?? Utils.Defaults.MeetingType;
            MuteOnEntry             = _inspector.MuteOnEntry    ?? Utils.Defaults.MuteOnEntry;
            CanSeeOthers            = _inspector.CanSeeOthers   ?? Utils.Defaults.CanSeeOthers;
            CanMessageOthers        = _inspector.CanMessageOthers ?? Utils.Defaults.CanMessageOthers;
            MustPress1              = _inspector.MustPress1     ?? Utils.Defaults.MustPress1;
            AudioFeedback           = _inspector.AudioFeedback  ?? Utils.Defaults.AudioFeedback;
            MeetingPassword         = _inspector.MeetingPassword;
            Attendees               = _inspector.Attendees;

            // Runs after MeetingPassword is assigned, because checking the box fires
            // CheckPrivate_CheckedChanged. The box is checked only when a password exists; an
            // empty or null one leaves it unchecked.
            IsPrivate = !string.IsNullOrEmpty(_inspector.MeetingPassword);

            _textLeaderCode.Enabled = UCBServerAdapter.Instance.LeaderCodeEnabled;
            _textPartCode.Enabled = UCBServerAdapter.Instance.ParticipantCodeEnabled;

            // Replaces the designer's MaxLength of 7 with the server's limit, the same limit
            // ValidateAccessCode enforces.
            _textLeaderCode.MaxLength = UCBServerAdapter.Instance.MaxAccessCodeLength;
            _textPartCode.MaxLength = UCBServerAdapter.Instance.MaxAccessCodeLength;

            // The handle exists by now, so the IsHandleCreated guard in AdjustSize lets the link
            // boxes wrap.
            AdjustSize();

            // Create expanded form and then collapse - reverse the order of these statements to start small and grow on click of expander
            _bExpanded = true;
            // The layout is drawn with the panel open, so starting at true makes this call
            // collapse it and subtract the panel's full height.
            ToggleAdvanced();

            // Invitee Table
            InitInviteesTable();

            // if url is disabled then don't show it 
            if (!UCBServerAdapter.Instance.UCBEnableWeb)
            {
                // Hides the links together with the whole access/password row when the web option
                // is off.
                _textLeaderURL.Visible = _textPartURL.Visible = labelLine3.Visible = _labelPrivacy.Visible = pictureBox2.Visible = _checkPrivate.Visible = _textPwd.Visible = false;
            }

            int radioOverhead = 0, overflow = 0;
            // The radio's width minus its measured text width gives the overhead for its glyph and
            // padding.
            radioOverhead = _radioPlayNames.Width - MeasureTextLength(_radioPlayNames);
            // This is the number of pixels by which the localized names radio overflows panel6.
            // For example, a radio 619 wide holding text that measures 600 gives an overhead of
            // 19. That yields 600 + 19 - 516 = 103 pixels of overflow.
            overflow = MeasureTextLength(_radioPlayNames) + radioOverhead - panel6.Width;

            if (overflow > 0)
            {
                // Widening the form stretches panel6 through its right anchor. With the numbers
                // above, a form 700 wide grows by 103 + 6 (default margin) to 809, then by 2% (16,
                // truncated) to 825.
                Width += overflow + panel6.Margin.Horizontal;
                Width += (int)(Width * .02);
            }
            // Ends with focus on OK, even if checking the private box earlier moved focus to the
            // password field.
            _buttonOK.Select();
        }

        private void _dataGridAttendees_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header row, which has no editable cell.
            bool valid = !(e.RowIndex == -1);
            DataGridView table = sender as System.Windows.Forms.DataGridView;
            if ((table.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn) && valid)
            {
                // Starting the edit and dropping the list lets a single click open the role
                // choices rather than needing a second click.
                table.BeginEdit(true);
                ((ComboBox)table.EditingControl).DroppedDown = true;
            }
        }

        #endregion

        /// <summary>
        /// Measures the length of the resource strings language specific.
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        private int MeasureTextLength(Control ctrl)
        {
            // Returns the pixel width of the control's current text in its own font; glyphs and
            // padding are not included.
            return TextRenderer.MeasureText(ctrl.Text, ctrl.Font).Width;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Ensure labels links word wrap
            AdjustSize();
        }

        /// <summary>
        /// Resizes each textbox inside panels or panels inside the form accordingly.
        /// </summary>
        private void AdjustSize()
        {
            // Ensure labels word wrap only when form is fully loaded
            if (!IsHandleCreated) return;

            AdjustSize(_textLeaderURL);
            AdjustSize(_textPartURL);
        }

        /// <summary>
        /// Compares the box's preferred single-line width with its actual width and switches to
        /// multiline when the text does not fit. It then adds the height change to every ancestor
        /// up to the top-level control.
        /// </summary>
        private void AdjustSize(TextBox link)
        {
            int iOldHeight = link.Height;

            if (link.PreferredSize.Width > link.Width)
            {
                // long text: wraps, increase height of self
                link.Multiline = true;
                // Integer division counts the number of extra lines needed. For example, a
                // preferred width of 900 in a 424-wide box gives 900 / 424 = 2, plus 1, so the box
                // becomes three lines tall.
                link.Height = link.PreferredHeight * ((link.PreferredSize.Width / link.Width) + 1);
            }
            else
            {
                // short text: always stays one-liner
                link.Multiline = false;
            }

            // Increase height of embedded panel and all ancestors
            for (Control parent = link.Parent; parent != null; parent = parent.Parent)
            {
                // The same delta goes to each ancestor, so the controls around the box grow or
                // shrink with it. A zero delta leaves them unchanged.
                parent.Height += link.Height - iOldHeight;
            }
        }

        private void CheckPrivate_CheckedChanged(object sender, EventArgs e)
        {
            // The password box is editable only while the private box is checked.
            _textPwd.Enabled = _checkPrivate.Checked;

            if (_checkPrivate.Checked)
            {
                _textPwd.Select();
            }
            else
            {
                // Unchecking discards the typed password, so an unchecked box never carries one
                // into validation or defaults.
                _textPwd.Clear();
            }

        }

        private void TextURL_Click(object sender, EventArgs e)
        {
            // Passes the clicked link box's text to Utils.NavigateURL; both link boxes share this
            // handler.
            Utils.NavigateURL((sender as TextBox).Text);
        }

        private void ButtonSetDefault_Click(object sender, EventArgs e)
        {
            // Only values that pass the same checks as OK are saved. The dialog stays open
            // afterwards, and the access codes and attendees are not part of the defaults.
            if (!ValidateFields())
                return;

            Utils.Defaults.CallbackNumber = CallbackNumber;
            Utils.Defaults.CanMessageOthers = CanMessageOthers;
            Utils.Defaults.CanSeeOthers = CanSeeOthers;
            Utils.Defaults.MustPress1 = MustPress1;
            Utils.Defaults.MeetingPassword = MeetingPassword;
            Utils.Defaults.MeetingType = MeetingType;
            Utils.Defaults.MuteOnEntry = MuteOnEntry;
            Utils.Defaults.AudioFeedback = AudioFeedback;

            // The Defaults properties are assigned first and then persisted in one call.
            Utils.Defaults.SaveToRegistry();
        }

        private void PictureExpander_Click(object sender, EventArgs e)
        {
            ToggleAdvanced();
        }

        private void ToggleAdvanced()
        {
            // Collapse and expand add or subtract the panel's current height, so the form height
            // stays balanced across toggles.
            if (_bExpanded)
            {
                panelAdvanced.Hide();
                Height -= panelAdvanced.Height;
                pictureExpander.Image = Resources.Plus;
                _toolTip.SetToolTip(pictureExpander, LocalizableStrings.TipShowMore);
            }
            else
            {
                // shorten panel to account for url collpase when url is disbled
                if (!UCBServerAdapter.Instance.UCBEnableWeb && !_moved)
                {
                    // On the first expand with web disabled, panel6 moves up 140 pixels and the
                    // panel shrinks by 140 to close the gap left by the hidden privacy row.
                    // Because the initial collapse removed the full 346, the form ends up 140
                    // shorter than the designed layout.
                    int height = -140;
                    Offset(panel6, 0, height);
                    panelAdvanced.Height += height;
                    _moved = true;
                }
                
                panelAdvanced.Show();
                Height += panelAdvanced.Height;
                pictureExpander.Image = Resources.Minus;
                _toolTip.SetToolTip(pictureExpander, LocalizableStrings.TipShowLess);
            }

            _bExpanded = !_bExpanded;
        }

        private static void Offset(Control ctrl, int x, int y)
        {
            // Point is a struct, so the shifted copy has to be assigned back to Location to take
            // effect.
            Point pt = ctrl.Location;
            pt.Offset(x, y);

            ctrl.Location = pt;
        }

        #region Validation

        /// <summary>
        /// Two separate checks, so a password can trigger both error boxes. Any '#' or '\' is
        /// rejected, and so is an empty or all-whitespace value.
        /// </summary>
        private static bool ValidatePassword(string pwd)
        {
            bool valid = true;

            if (pwd.Contains("#") || pwd.Contains("\\"))
            {
                valid = false;
                MessageBox.Show(LocalizableStrings.InvalidPwdChars, LocalizableStrings.AssemblyTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (string.IsNullOrEmpty(pwd.Trim()))
            {
                valid = false;
                MessageBox.Show(LocalizableStrings.InvalidPassword, LocalizableStrings.AssemblyTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return valid;
        }

        /// <summary>
        /// A code is valid when, after trimming, it parses as a ulong and its length lies within
        /// the server's min and max. For example, with a range of 6 to 7, "12345" fails on length.
        /// Digit strings too large for a ulong fail the parse. Every failure shows the same message
        /// with the allowed range.
        /// </summary>
        private static bool ValidateAccessCode(string code)
        {
            bool valid = true;
            code = code.Trim();
            ulong number;
            int iMinDigits = UCBServerAdapter.Instance.MinAccessCodeLength;
            int iMaxDigits = UCBServerAdapter.Instance.MaxAccessCodeLength;

            if (!ulong.TryParse(code, out number))
            {
                valid = false;
            }
            else
            {
                if (code.Length < iMinDigits || code.Length > iMaxDigits)
                {
                    valid = false;
                }
            }

            if (!valid)
            {
                MessageBox.Show(
                    string.Format(LocalizableStrings.InvalidAccessCode,iMinDigits,iMaxDigits) ,
                    LocalizableStrings.AssemblyTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return valid;
        }

        /// <summary>
        /// Compares the raw texts ordinally, so codes that differ only in surrounding spaces count
        /// as different.
        /// </summary>
        private static bool ValidateDifferentCodes(string host, string part)
        {
            bool valid = true;

            if (host == part)
            {
                MessageBox.Show(LocalizableStrings.InvalidAccessCodes, LocalizableStrings.AssemblyTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Every rule is checked even after one fails, so the user may see several messages. Focus
        /// and selection end on the last field that failed.
        /// </summary>
        private bool ValidateFields()
        {
            bool valid = true;

            // Don't bother validating this rule when host code is disabled
            if (UCBServerAdapter.Instance.LeaderCodeEnabled && !ValidateAccessCode(_textLeaderCode.Text))
            {
                _textLeaderCode.SelectAll();
                _textLeaderCode.Select();
                valid = false;
            }

            if (UCBServerAdapter.Instance.ParticipantCodeEnabled && !ValidateAccessCode(_textPartCode.Text))
            {
                _textPartCode.SelectAll();
                _textPartCode.Select();
                valid = false;
            }

            // Runs regardless of whether either code field is enabled.
            if (!ValidateDifferentCodes(_textLeaderCode.Text, _textPartCode.Text))
            {
                _textPartCode.SelectAll();
                _textPartCode.Select();
                valid = false;
            }

            // The password is checked only while the private box is checked;
            // CheckPrivate_CheckedChanged empties it otherwise.
            if (_checkPrivate.Checked && !ValidatePassword(_textPwd.Text))
            {
                _textPwd.SelectAll();
                _textPwd.Select();
                valid = false;
            }

            return valid;
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // OK is also the AcceptButton, so pressing Enter takes this same validating path.
            if (!ValidateFields())
                return;  // Don't let the form close until valid

            // The grid is packed into Attendees only after validation passes, so a cancelled or
            // invalid dialog leaves Attendees as loaded.
            GetAttendeeSettings();

            DialogResult = DialogResult.OK;
            Close();
        }

        private void CheckCollaborative_CheckedChanged(object sender, EventArgs e)
        {
            ShoreTrace.TraceLn("MeetingForm.CheckCollaborative_CheckedChanged: value=" + _checkCollaborative.Checked.ToString());

            if (_checkCollaborative.Checked)
            {
                _radioOpen.Checked = true;
                _radioNormal.Enabled = false;
                _dataGridAttendees.ForeColor = System.Drawing.Color.Gray;
                _dataGridAttendees.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Gray;
                // Column 2 is the Role column; hiding it in collaborative mode keeps per-invitee
                // roles out of view.
                _dataGridAttendees.Columns[2].Visible = false;
                
            }
            else
            {
                _radioNormal.Enabled = true;
                _dataGridAttendees.ForeColor = System.Drawing.Color.Black;
                _dataGridAttendees.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
                _dataGridAttendees.Columns[2].Visible = true; 
            }
        }

        private void CheckAnnounceParticipants_CheckedChanged(object sender, EventArgs e)
        {
            ShoreTrace.TraceLn("MeetingForm.CheckAnnounceParticipants_CheckedChanged: value=" + _checkAnnounceParticipants.Checked.ToString());

            _radioPlayTone.Enabled = _checkAnnounceParticipants.Checked;
            _radioPlayNames.Enabled = _checkAnnounceParticipants.Checked;

            // Turning announcements on always falls back to the tone radio; the AudioFeedback
            // setter overrides this when names are wanted.
            if (_checkAnnounceParticipants.Checked) _radioPlayTone.Checked = true;
            else {
                // Both radios are cleared, so the AudioFeedback getter reports none whatever radio
                // was chosen before.
                _radioPlayTone.Checked = false;
                _radioPlayNames.Checked = false;
            }
        }
        #endregion

        public string Attendees
        {
            get { return _Attendees; }
            set { _Attendees = value; }
        }

        private void InitInviteesTable()
        {
            try
            {
                // Giving the selection the back colour makes a selected row look unselected, so
                // only the text colour set for the meeting type shows.
                _dataGridAttendees.DefaultCellStyle.SelectionBackColor = BackColor;
                _dataGridAttendees.Columns[0].DefaultCellStyle.BackColor = BackColor;
                _dataGridAttendees.Columns[1].DefaultCellStyle.BackColor = BackColor;
                _dataGridAttendees.Columns[2].DefaultCellStyle.BackColor = BackColor; 
                _inviteeRolesLabel.Text = LocalizableStrings.InviteeRoles;

                // Build the tooltip
                ToolTip _InviteeToolTip = new ToolTip(this.components);
                _InviteeToolTip.SetToolTip(_inviteeRolesLabel, LocalizableStrings.RolesTooltip);
                _InviteeToolTip.SetToolTip(_pictureBoxInviteeHelp, LocalizableStrings.RolesTooltip);
                // Add roles to the combo box
                DataGridViewComboBoxColumn combo = (DataGridViewComboBoxColumn) _dataGridAttendees.Columns["Role"];
                // The designer's three items are replaced in place by localized names. Each row
                // below gets one of these same strings, so every combo cell value is in the item
                // list.
                combo.Items[0] = LocalizableStrings.Organizer;
                combo.Items[1] = LocalizableStrings.Participant;
                combo.Items[2] = LocalizableStrings.Presenter;

                foreach (MeetingItem.Attendee att in _inspector.GetRecipients(""))
                {
                    // Role code "P" maps to presenter and "O" to organizer; any other code becomes
                    // participant.
                    String roleText = "R";
                    switch (att.role)
                    {
                        case "P":
                            roleText = LocalizableStrings.Presenter;
                            break;

                        case "O":
                            roleText = LocalizableStrings.Organizer;
                            break;
                        default:
                            roleText = LocalizableStrings.Participant;
                            break;
                    }
                     
                     _dataGridAttendees.Rows.Add(new Object[] { att.name, att.email, roleText });
                }

                // The label is built from the meeting organizer's Exchange user name and primary
                // SMTP address.
                Microsoft.Office.Interop.Outlook.AddressEntry organizer = _inspector.Item.GetOrganizer();
                Microsoft.Office.Interop.Outlook.ExchangeUser organizerUser = organizer.GetExchangeUser();
                _organizerLabel.Text = LocalizableStrings.Organizer  + " : " + (organizerUser != null ? organizerUser.Name + " - " + organizerUser.PrimarySmtpAddress : organizer.Name + " - " + organizer.Address); 

            }
            catch (Exception e)
            {
                // Any failure is written to the console and swallowed. A failure partway through
                // leaves the grid holding only the rows added before it.
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Update Internal Attendee String
        /// </summary>
        private void GetAttendeeSettings()
        {
            // Name;email;Role;  
            String attendeesString = "";
            // Each row becomes "name,email,role;" with the localized role turned back into a
            // single-letter code. For example, a row with name N, email E and role Presenter
            // yields "N,E,P;". Any role text that is not presenter or organizer becomes "R".
            foreach (DataGridViewRow row in _dataGridAttendees.Rows)
            {
                String name = row.Cells[0].Value.ToString();
                String role = row.Cells[2].Value.ToString();
                if (role == LocalizableStrings.Presenter)
                {
                    role = "P"; // Presenter
                }
                else if (role == LocalizableStrings.Organizer)
                {
                    role = "O"; // Organizer
                }
                else
                {
                    role = "R"; // Participant
                }
                String email = row.Cells[1].Value.ToString();
                attendeesString = attendeesString + string.Format("{0},{1},{2};", name, email, role);
            }

            Attendees = attendeesString;
        }

        private void _InviteeToolTip_Click(object sender, EventArgs e)
        {

        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox _textNumber;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.RadioButton _radioOpen;
        private System.Windows.Forms.RadioButton _radioNormal;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.CheckBox _checkPrivate;
        private System.Windows.Forms.TextBox _textPwd;
        private System.Windows.Forms.Label _labelCallback;
        private System.Windows.Forms.TextBox _textLeaderURL;
        private System.Windows.Forms.Button _buttonCancel;
        private System.Windows.Forms.Button _buttonOK;
        private System.Windows.Forms.Button _buttonSetDefault;
        private System.Windows.Forms.TextBox _textLeaderCode;
        private System.Windows.Forms.Label _labelLeaderCode;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox _textPartCode;
        private System.Windows.Forms.Label _labelPartCode;
        private System.Windows.Forms.TextBox _textPartURL;
        private System.Windows.Forms.Label _labelAdvanced;
        private System.Windows.Forms.Label labelLine1;
        private System.Windows.Forms.Panel panelAdvanced;
        private System.Windows.Forms.Label labelLine2;
        private System.Windows.Forms.Label _labelMeetingType;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label labelLine3;
        private System.Windows.Forms.Label _labelPrivacy;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureExpander;
        private System.Windows.Forms.RadioButton _radioPlayNames;
        private System.Windows.Forms.RadioButton _radioPlayTone;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label labelLine5;
        private System.Windows.Forms.Label _labelParticipants;
        private System.Windows.Forms.CheckBox _checkSeeOthers;
        private System.Windows.Forms.Label labelLine7;
        private System.Windows.Forms.CheckBox _checkMute;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.CheckBox _checkCollaborative;
        private System.Windows.Forms.CheckBox _checkAnnounceParticipants;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.RadioButton _radioAutomaticallyAddedToAudio;
        private System.Windows.Forms.RadioButton _radioPress1ToEnterAudio;
        private System.Windows.Forms.Label _labelDialingOut;
        /// <summary>
        /// Columns 0, 1 and 2 hold name, email and role. Code elsewhere reaches them by index, and
        /// the role column also by the name "Role".
        /// </summary>
        private System.Windows.Forms.DataGridView _dataGridAttendees;
        private System.Windows.Forms.DataGridViewTextBoxColumn Invitee;
        private System.Windows.Forms.DataGridViewTextBoxColumn _Email;
        private System.Windows.Forms.DataGridViewComboBoxColumn Role;
        private System.Windows.Forms.Label _organizerLabel;
        private System.Windows.Forms.Label _inviteeRolesLabel;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.PictureBox _pictureBoxInviteeHelp;

        /// <summary>
        /// Disposes the components container, which owns the two tooltips, before the base form
        /// disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, lays them out at fixed pixel positions with the advanced panel
        /// open, and wires the event handlers. OnLoad overwrites most of these texts with localized
        /// strings and the server's limits.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeetingForm));
            this._textNumber = new System.Windows.Forms.TextBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._radioPlayNames = new System.Windows.Forms.RadioButton();
            this._radioPlayTone = new System.Windows.Forms.RadioButton();
            this._checkCollaborative = new System.Windows.Forms.CheckBox();
            this.panelAdvanced = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this._radioAutomaticallyAddedToAudio = new System.Windows.Forms.RadioButton();
            this._radioPress1ToEnterAudio = new System.Windows.Forms.RadioButton();
            this._labelDialingOut = new System.Windows.Forms.Label();
            this._checkAnnounceParticipants = new System.Windows.Forms.CheckBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this._labelParticipants = new System.Windows.Forms.Label();
            this._checkSeeOthers = new System.Windows.Forms.CheckBox();
            this.labelLine7 = new System.Windows.Forms.Label();
            this._checkMute = new System.Windows.Forms.CheckBox();
            this.labelLine5 = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this._radioNormal = new System.Windows.Forms.RadioButton();
            this._radioOpen = new System.Windows.Forms.RadioButton();
            this._textPwd = new System.Windows.Forms.TextBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.labelLine3 = new System.Windows.Forms.Label();
            this._checkPrivate = new System.Windows.Forms.CheckBox();
            this._labelPrivacy = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelLine2 = new System.Windows.Forms.Label();
            this._labelMeetingType = new System.Windows.Forms.Label();
            this._inviteeRolesLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this._textLeaderCode = new System.Windows.Forms.TextBox();
            this._labelLeaderCode = new System.Windows.Forms.Label();
            this._textLeaderURL = new System.Windows.Forms.TextBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this._pictureBoxInviteeHelp = new System.Windows.Forms.PictureBox();
            this._organizerLabel = new System.Windows.Forms.Label();
            this._dataGridAttendees = new System.Windows.Forms.DataGridView();
            this.Invitee = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._Email = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Role = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.pictureExpander = new System.Windows.Forms.PictureBox();
            this.labelLine1 = new System.Windows.Forms.Label();
            this._labelAdvanced = new System.Windows.Forms.Label();
            this._buttonSetDefault = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._labelCallback = new System.Windows.Forms.Label();
            this._buttonOK = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this._textPartCode = new System.Windows.Forms.TextBox();
            this._labelPartCode = new System.Windows.Forms.Label();
            this._textPartURL = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelAdvanced.SuspendLayout();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.panel6.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxInviteeHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dataGridAttendees)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureExpander)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _textNumber
            // 
            this._textNumber.Location = new System.Drawing.Point(126, 6);
            this._textNumber.Name = "_textNumber";
            this._textNumber.Size = new System.Drawing.Size(130, 20);
            this._textNumber.TabIndex = 1;
            this._textNumber.Text = "+1 (800) 555-0100 x3333";
            // 
            // _toolTip
            // 
            this._toolTip.StripAmpersands = true;
            // 
            // _radioPlayNames
            // 
            this._radioPlayNames.AutoSize = true;
            this._radioPlayNames.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this._radioPlayNames.Location = new System.Drawing.Point(3, 29);
            this._radioPlayNames.Name = "_radioPlayNames";
            this._radioPlayNames.Size = new System.Drawing.Size(469, 17);
            this._radioPlayNames.TabIndex = 1;
            this._radioPlayNames.Text = "_Prompt participants to record their name and announce when they join and leave the meeting";
            this._radioPlayNames.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this._toolTip.SetToolTip(this._radioPlayNames, "_When a user enters the meeting they are prompted for their name. It is played when the user enters or leaves the meeting.");
            this._radioPlayNames.UseVisualStyleBackColor = true;
            // 
            // _radioPlayTone
            // 
            this._radioPlayTone.AutoSize = true;
            this._radioPlayTone.Checked = true;
            this._radioPlayTone.Location = new System.Drawing.Point(3, 6);
            this._radioPlayTone.Name = "_radioPlayTone";
            this._radioPlayTone.Size = new System.Drawing.Size(145, 17);
            this._radioPlayTone.TabIndex = 0;
            this._radioPlayTone.TabStop = true;
            this._radioPlayTone.Text = "_Play a simple audio tone";
            this._toolTip.SetToolTip(this._radioPlayTone, "_An audio tone is played when a user enters or leaves the meeting.");
            this._radioPlayTone.UseVisualStyleBackColor = true;
            // 
            // _checkCollaborative
            // 
            this._checkCollaborative.AutoSize = true;
            this._checkCollaborative.Checked = true;
            this._checkCollaborative.CheckState = System.Windows.Forms.CheckState.Checked;
            this._checkCollaborative.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._checkCollaborative.Location = new System.Drawing.Point(18, 32);
            this._checkCollaborative.Margin = new System.Windows.Forms.Padding(2);
            this._checkCollaborative.Name = "_checkCollaborative";
            this._checkCollaborative.Size = new System.Drawing.Size(107, 17);
            this._checkCollaborative.TabIndex = 6;
            this._checkCollaborative.Text = "_Collaborative";
            this._toolTip.SetToolTip(this._checkCollaborative, "_When checked, allow everyone to have presenter rights");
            this._checkCollaborative.UseVisualStyleBackColor = true;
            this._checkCollaborative.CheckedChanged += new System.EventHandler(this.CheckCollaborative_CheckedChanged);
            // 
            // panelAdvanced
            // 
            this.panelAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAdvanced.Controls.Add(this.panel7);
            this.panelAdvanced.Controls.Add(this._labelDialingOut);
            this.panelAdvanced.Controls.Add(this._checkAnnounceParticipants);
            this.panelAdvanced.Controls.Add(this.pictureBox5);
            this.panelAdvanced.Controls.Add(this._labelParticipants);
            this.panelAdvanced.Controls.Add(this._checkSeeOthers);
            this.panelAdvanced.Controls.Add(this.labelLine7);
            this.panelAdvanced.Controls.Add(this._checkMute);
            this.panelAdvanced.Controls.Add(this.labelLine5);
            this.panelAdvanced.Controls.Add(this.panel6);
            this.panelAdvanced.Controls.Add(this.panel5);
            this.panelAdvanced.Controls.Add(this._textPwd);
            this.panelAdvanced.Controls.Add(this.pictureBox2);
            this.panelAdvanced.Controls.Add(this.labelLine3);
            this.panelAdvanced.Controls.Add(this._checkPrivate);
            this.panelAdvanced.Controls.Add(this._labelPrivacy);
            this.panelAdvanced.Controls.Add(this.pictureBox1);
            this.panelAdvanced.Controls.Add(this.labelLine2);
            this.panelAdvanced.Controls.Add(this._labelMeetingType);
            this.panelAdvanced.Location = new System.Drawing.Point(0, 215);
            this.panelAdvanced.Name = "panelAdvanced";
            this.panelAdvanced.Size = new System.Drawing.Size(691, 346);
            this.panelAdvanced.TabIndex = 4;
            this._toolTip.SetToolTip(this.panelAdvanced, "_Organizer can mute participants, mute all, grant sharing permissions, kick participants out of meeting");
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this._radioAutomaticallyAddedToAudio);
            this.panel7.Controls.Add(this._radioPress1ToEnterAudio);
            this.panel7.Location = new System.Drawing.Point(156, 294);
            this.panel7.Margin = new System.Windows.Forms.Padding(2);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(489, 41);
            this.panel7.TabIndex = 17;
            // 
            // _radioAutomaticallyAddedToAudio
            // 
            this._radioAutomaticallyAddedToAudio.AutoSize = true;
            this._radioAutomaticallyAddedToAudio.Location = new System.Drawing.Point(3, 21);
            this._radioAutomaticallyAddedToAudio.Margin = new System.Windows.Forms.Padding(2);
            this._radioAutomaticallyAddedToAudio.Name = "_radioAutomaticallyAddedToAudio";
            this._radioAutomaticallyAddedToAudio.Size = new System.Drawing.Size(365, 17);
            this._radioAutomaticallyAddedToAudio.TabIndex = 1;
            this._radioAutomaticallyAddedToAudio.Text = "_Participants are automatically added to the audio portion of the meeting";
            this._radioAutomaticallyAddedToAudio.UseVisualStyleBackColor = true;
            // 
            // _radioPress1ToEnterAudio
            // 
            this._radioPress1ToEnterAudio.AutoSize = true;
            this._radioPress1ToEnterAudio.Checked = true;
            this._radioPress1ToEnterAudio.Location = new System.Drawing.Point(3, 2);
            this._radioPress1ToEnterAudio.Margin = new System.Windows.Forms.Padding(2);
            this._radioPress1ToEnterAudio.Name = "_radioPress1ToEnterAudio";
            this._radioPress1ToEnterAudio.Size = new System.Drawing.Size(276, 17);
            this._radioPress1ToEnterAudio.TabIndex = 0;
            this._radioPress1ToEnterAudio.TabStop = true;
            this._radioPress1ToEnterAudio.Text = "_Must press one to enter audio portion of the meeting";
            this._radioPress1ToEnterAudio.UseVisualStyleBackColor = true;
            // 
            // _labelDialingOut
            // 
            this._labelDialingOut.AutoSize = true;
            this._labelDialingOut.Location = new System.Drawing.Point(131, 273);
            this._labelDialingOut.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._labelDialingOut.Name = "_labelDialingOut";
            this._labelDialingOut.Size = new System.Drawing.Size(162, 13);
            this._labelDialingOut.TabIndex = 16;
            this._labelDialingOut.Text = "_When dialing out to participants";
            // 
            // _checkAnnounceParticipants
            // 
            this._checkAnnounceParticipants.AutoSize = true;
            this._checkAnnounceParticipants.Checked = true;
            this._checkAnnounceParticipants.CheckState = System.Windows.Forms.CheckState.Checked;
            this._checkAnnounceParticipants.Location = new System.Drawing.Point(134, 136);
            this._checkAnnounceParticipants.Margin = new System.Windows.Forms.Padding(2);
            this._checkAnnounceParticipants.Name = "_checkAnnounceParticipants";
            this._checkAnnounceParticipants.Size = new System.Drawing.Size(246, 17);
            this._checkAnnounceParticipants.TabIndex = 10;
            this._checkAnnounceParticipants.Text = "_Announce when participants arrive and leave";
            this._checkAnnounceParticipants.UseVisualStyleBackColor = true;
            this._checkAnnounceParticipants.CheckedChanged += new System.EventHandler(this.CheckAnnounceParticipants_CheckedChanged);
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = global::UCBAddIn.Properties.Resources.Participants;
            this.pictureBox5.Location = new System.Drawing.Point(68, 138);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(32, 32);
            this.pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox5.TabIndex = 30;
            this.pictureBox5.TabStop = false;
            // 
            // _labelParticipants
            // 
            this._labelParticipants.Location = new System.Drawing.Point(50, 122);
            this._labelParticipants.Name = "_labelParticipants";
            this._labelParticipants.Size = new System.Drawing.Size(78, 13);
            this._labelParticipants.TabIndex = 8;
            this._labelParticipants.Text = "_Participants";
            // 
            // _checkSeeOthers
            // 
            this._checkSeeOthers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._checkSeeOthers.Checked = true;
            this._checkSeeOthers.CheckState = System.Windows.Forms.CheckState.Checked;
            this._checkSeeOthers.Location = new System.Drawing.Point(134, 239);
            this._checkSeeOthers.Name = "_checkSeeOthers";
            this._checkSeeOthers.Size = new System.Drawing.Size(538, 17);
            this._checkSeeOthers.TabIndex = 13;
            this._checkSeeOthers.Text = "_Show everyone's name to all participants";
            this._checkSeeOthers.UseVisualStyleBackColor = true;
            // 
            // labelLine7
            // 
            this.labelLine7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLine7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelLine7.Location = new System.Drawing.Point(126, 126);
            this.labelLine7.Name = "labelLine7";
            this.labelLine7.Size = new System.Drawing.Size(546, 2);
            this.labelLine7.TabIndex = 9;
            // 
            // _checkMute
            // 
            this._checkMute.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._checkMute.Location = new System.Drawing.Point(134, 216);
            this._checkMute.Name = "_checkMute";
            this._checkMute.Size = new System.Drawing.Size(538, 17);
            this._checkMute.TabIndex = 12;
            this._checkMute.Text = "_Mute participants on entry";
            this._checkMute.UseVisualStyleBackColor = true;
            // 
            // labelLine5
            // 
            this.labelLine5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLine5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelLine5.Location = new System.Drawing.Point(12, 440);
            this.labelLine5.Name = "labelLine5";
            this.labelLine5.Size = new System.Drawing.Size(667, 2);
            this.labelLine5.TabIndex = 18;
            // 
            // panel6
            // 
            this.panel6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel6.Controls.Add(this._radioPlayTone);
            this.panel6.Controls.Add(this._radioPlayNames);
            this.panel6.Location = new System.Drawing.Point(156, 157);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(516, 50);
            this.panel6.TabIndex = 11;
            // 
            // panel5
            // 
            this.panel5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel5.Controls.Add(this._radioNormal);
            this.panel5.Controls.Add(this._radioOpen);
            this.panel5.Location = new System.Drawing.Point(156, 66);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(516, 50);
            this.panel5.TabIndex = 7;
            // 
            // _radioNormal
            // 
            this._radioNormal.AutoSize = true;
            this._radioNormal.Location = new System.Drawing.Point(0, 28);
            this._radioNormal.Name = "_radioNormal";
            this._radioNormal.Size = new System.Drawing.Size(266, 17);
            this._radioNormal.TabIndex = 1;
            this._radioNormal.Text = "_Start the meeting when one of the organizers joins";
            this._radioNormal.UseVisualStyleBackColor = true;
            // 
            // _radioOpen
            // 
            this._radioOpen.AutoSize = true;
            this._radioOpen.Checked = true;
            this._radioOpen.Location = new System.Drawing.Point(0, 5);
            this._radioOpen.Name = "_radioOpen";
            this._radioOpen.Size = new System.Drawing.Size(202, 17);
            this._radioOpen.TabIndex = 0;
            this._radioOpen.TabStop = true;
            this._radioOpen.Text = "_Start the meeting when anyone joins";
            this._radioOpen.UseVisualStyleBackColor = true;
            // 
            // _textPwd
            // 
            this._textPwd.Location = new System.Drawing.Point(380, 19);
            this._textPwd.MaxLength = 8;
            this._textPwd.Name = "_textPwd";
            this._textPwd.Size = new System.Drawing.Size(70, 20);
            this._textPwd.TabIndex = 3;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::UCBAddIn.Properties.Resources.Privacy;
            this.pictureBox2.Location = new System.Drawing.Point(68, 21);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(32, 32);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 12;
            this.pictureBox2.TabStop = false;
            // 
            // labelLine3
            // 
            this.labelLine3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLine3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelLine3.Location = new System.Drawing.Point(112, 11);
            this.labelLine3.Name = "labelLine3";
            this.labelLine3.Size = new System.Drawing.Size(560, 2);
            this.labelLine3.TabIndex = 1;
            // 
            // _checkPrivate
            // 
            this._checkPrivate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._checkPrivate.Location = new System.Drawing.Point(134, 20);
            this._checkPrivate.Name = "_checkPrivate";
            this._checkPrivate.Size = new System.Drawing.Size(259, 17);
            this._checkPrivate.TabIndex = 2;
            this._checkPrivate.Text = "_Protect meeting with a password:";
            this._checkPrivate.UseVisualStyleBackColor = true;
            this._checkPrivate.CheckedChanged += new System.EventHandler(this.CheckPrivate_CheckedChanged);
            // 
            // _labelPrivacy
            // 
            this._labelPrivacy.Location = new System.Drawing.Point(50, 5);
            this._labelPrivacy.Name = "_labelPrivacy";
            this._labelPrivacy.Size = new System.Drawing.Size(70, 13);
            this._labelPrivacy.TabIndex = 0;
            this._labelPrivacy.Text = "_Access";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::UCBAddIn.Properties.Resources.MeetingType;
            this.pictureBox1.Location = new System.Drawing.Point(68, 70);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            // 
            // labelLine2
            // 
            this.labelLine2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLine2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelLine2.Location = new System.Drawing.Point(156, 58);
            this.labelLine2.Name = "labelLine2";
            this.labelLine2.Size = new System.Drawing.Size(517, 2);
            this.labelLine2.TabIndex = 5;
            // 
            // _labelMeetingType
            // 
            this._labelMeetingType.Location = new System.Drawing.Point(50, 53);
            this._labelMeetingType.Name = "_labelMeetingType";
            this._labelMeetingType.Size = new System.Drawing.Size(92, 13);
            this._labelMeetingType.TabIndex = 4;
            this._labelMeetingType.Text = "_Meeting Type";
            // 
            // _inviteeRolesLabel
            // 
            this._inviteeRolesLabel.AutoSize = true;
            this._inviteeRolesLabel.Location = new System.Drawing.Point(12, 54);
            this._inviteeRolesLabel.Name = "_inviteeRolesLabel";
            this._inviteeRolesLabel.Size = new System.Drawing.Size(74, 13);
            this._inviteeRolesLabel.TabIndex = 32;
            this._inviteeRolesLabel.Text = "_inviteeRoles:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._textLeaderCode);
            this.panel1.Controls.Add(this._textLeaderURL);
            this.panel1.Controls.Add(this._labelLeaderCode);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(691, 33);
            this.panel1.TabIndex = 0;
            // 
            // _textLeaderCode
            // 
            this._textLeaderCode.Location = new System.Drawing.Point(126, 11);
            this._textLeaderCode.MaxLength = 7;
            this._textLeaderCode.Name = "_textLeaderCode";
            this._textLeaderCode.Size = new System.Drawing.Size(94, 20);
            this._textLeaderCode.TabIndex = 1;
            this._textLeaderCode.Text = "123456789012";
            // 
            // _labelLeaderCode
            // 
            this._labelLeaderCode.Location = new System.Drawing.Point(12, 15);
            this._labelLeaderCode.Name = "_labelLeaderCode";
            this._labelLeaderCode.Size = new System.Drawing.Size(108, 13);
            this._labelLeaderCode.TabIndex = 0;
            this._labelLeaderCode.Text = "_Host code:";
            // 
            // _textLeaderURL
            // 
            this._textLeaderURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textLeaderURL.BackColor = System.Drawing.SystemColors.Control;
            this._textLeaderURL.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._textLeaderURL.Cursor = System.Windows.Forms.Cursors.Hand;
            this._textLeaderURL.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._textLeaderURL.ForeColor = System.Drawing.SystemColors.HotTrack;
            this._textLeaderURL.Location = new System.Drawing.Point(226, 15);
            this._textLeaderURL.Name = "_textLeaderURL";
            this._textLeaderURL.ReadOnly = true;
            this._textLeaderURL.Size = new System.Drawing.Size(424, 13);
            this._textLeaderURL.TabIndex = 2;
            this._textLeaderURL.Text = "http://evrotro.webbridge.example/meeting/777777777777";
            this._textLeaderURL.Click += new System.EventHandler(this.TextURL_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this._pictureBoxInviteeHelp);
            this.panel3.Controls.Add(this._organizerLabel);
            this.panel3.Controls.Add(this._inviteeRolesLabel);
            this.panel3.Controls.Add(this._dataGridAttendees);
            this.panel3.Controls.Add(this.pictureExpander);
            this.panel3.Controls.Add(this.panelAdvanced);
            this.panel3.Controls.Add(this._checkCollaborative);
            this.panel3.Controls.Add(this.labelLine1);
            this.panel3.Controls.Add(this._labelAdvanced);
            this.panel3.Controls.Add(this._buttonSetDefault);
            this.panel3.Controls.Add(this._buttonCancel);
            this.panel3.Controls.Add(this._labelCallback);
            this.panel3.Controls.Add(this._buttonOK);
            this.panel3.Controls.Add(this._textNumber);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 59);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(691, 602);
            this.panel3.TabIndex = 2;
            // 
            // _pictureBoxInviteeHelp
            // 
            this._pictureBoxInviteeHelp.ErrorImage = ((System.Drawing.Image)(resources.GetObject("_pictureBoxInviteeHelp.ErrorImage")));
            this._pictureBoxInviteeHelp.Image = ((System.Drawing.Image)(resources.GetObject("_pictureBoxInviteeHelp.Image")));
            this._pictureBoxInviteeHelp.InitialImage = ((System.Drawing.Image)(resources.GetObject("_pictureBoxInviteeHelp.InitialImage")));
            this._pictureBoxInviteeHelp.Location = new System.Drawing.Point(99, 50);
            this._pictureBoxInviteeHelp.Name = "_pictureBoxInviteeHelp";
            this._pictureBoxInviteeHelp.Size = new System.Drawing.Size(20, 20);
            this._pictureBoxInviteeHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._pictureBoxInviteeHelp.TabIndex = 34;
            this._pictureBoxInviteeHelp.TabStop = false;
            // 
            // _organizerLabel
            // 
            this._organizerLabel.AutoSize = true;
            this._organizerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._organizerLabel.Location = new System.Drawing.Point(126, 54);
            this._organizerLabel.Name = "_organizerLabel";
            this._organizerLabel.Size = new System.Drawing.Size(97, 13);
            this._organizerLabel.TabIndex = 33;
            this._organizerLabel.Text = "_organizerLabel";
            // 
            // _dataGridAttendees
            // 
            this._dataGridAttendees.AllowUserToAddRows = false;
            this._dataGridAttendees.AllowUserToDeleteRows = false;
            this._dataGridAttendees.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._dataGridAttendees.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._dataGridAttendees.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridAttendees.ColumnHeadersVisible = false;
            this._dataGridAttendees.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Invitee,
            this._Email,
            this.Role});
            this._dataGridAttendees.Location = new System.Drawing.Point(126, 75);
            this._dataGridAttendees.Name = "_dataGridAttendees";
            this._dataGridAttendees.RowHeadersVisible = false;
            this._dataGridAttendees.Size = new System.Drawing.Size(524, 112);
            this._dataGridAttendees.TabIndex = 31;
            // 
            // Invitee
            // 
            this.Invitee.HeaderText = "_Invitee";
            this.Invitee.Name = "Invitee";
            this.Invitee.ReadOnly = true;
            // 
            // _Email
            // 
            this._Email.HeaderText = "_Email";
            this._Email.Name = "_Email";
            this._Email.ReadOnly = true;
            // 
            // Role
            // 
            this.Role.HeaderText = "_Role";
            this.Role.Items.AddRange(new object[] {
            "_Organizer",
            "_Participant",
            "_Presenter"});
            this.Role.Name = "Role";
            // 
            // pictureExpander
            // 
            this.pictureExpander.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureExpander.Image = global::UCBAddIn.Properties.Resources.Minus;
            this.pictureExpander.Location = new System.Drawing.Point(12, 190);
            this.pictureExpander.Name = "pictureExpander";
            this.pictureExpander.Size = new System.Drawing.Size(18, 18);
            this.pictureExpander.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureExpander.TabIndex = 9;
            this.pictureExpander.TabStop = false;
            this.pictureExpander.Click += new System.EventHandler(this.PictureExpander_Click);
            // 
            // labelLine1
            // 
            this.labelLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelLine1.Location = new System.Drawing.Point(180, 199);
            this.labelLine1.Name = "labelLine1";
            this.labelLine1.Size = new System.Drawing.Size(499, 2);
            this.labelLine1.TabIndex = 3;
            // 
            // _labelAdvanced
            // 
            this._labelAdvanced.Cursor = System.Windows.Forms.Cursors.Hand;
            this._labelAdvanced.Location = new System.Drawing.Point(36, 193);
            this._labelAdvanced.Name = "_labelAdvanced";
            this._labelAdvanced.Size = new System.Drawing.Size(138, 13);
            this._labelAdvanced.TabIndex = 2;
            this._labelAdvanced.Text = "_Advanced Options";
            this._labelAdvanced.Click += new System.EventHandler(this.PictureExpander_Click);
            // 
            // _buttonSetDefault
            // 
            this._buttonSetDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._buttonSetDefault.AutoSize = true;
            this._buttonSetDefault.Location = new System.Drawing.Point(12, 567);
            this._buttonSetDefault.Name = "_buttonSetDefault";
            this._buttonSetDefault.Size = new System.Drawing.Size(130, 23);
            this._buttonSetDefault.TabIndex = 5;
            this._buttonSetDefault.Text = "_Set as Default";
            this._buttonSetDefault.UseVisualStyleBackColor = true;
            this._buttonSetDefault.Click += new System.EventHandler(this.ButtonSetDefault_Click);
            // 
            // _buttonCancel
            // 
            this._buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonCancel.AutoEllipsis = true;
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Location = new System.Drawing.Point(604, 567);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(75, 23);
            this._buttonCancel.TabIndex = 7;
            this._buttonCancel.Text = "_Cancel";
            this._buttonCancel.UseVisualStyleBackColor = true;
            // 
            // _labelCallback
            // 
            this._labelCallback.Location = new System.Drawing.Point(12, 9);
            this._labelCallback.Name = "_labelCallback";
            this._labelCallback.Size = new System.Drawing.Size(108, 17);
            this._labelCallback.TabIndex = 0;
            this._labelCallback.Text = "_My extension:";
            // 
            // _buttonOK
            // 
            this._buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonOK.AutoEllipsis = true;
            this._buttonOK.Location = new System.Drawing.Point(523, 567);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(75, 23);
            this._buttonOK.TabIndex = 6;
            this._buttonOK.Text = "_OK";
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this._textPartCode);
            this.panel2.Controls.Add(this._textPartURL);
            this.panel2.Controls.Add(this._labelPartCode);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 33);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(691, 26);
            this.panel2.TabIndex = 1;
            // 
            // _textPartCode
            // 
            this._textPartCode.Location = new System.Drawing.Point(126, 5);
            this._textPartCode.MaxLength = 7;
            this._textPartCode.Name = "_textPartCode";
            this._textPartCode.Size = new System.Drawing.Size(94, 20);
            this._textPartCode.TabIndex = 1;
            this._textPartCode.Text = "123456789012";
            // 
            // _labelPartCode
            // 
            this._labelPartCode.Location = new System.Drawing.Point(12, 8);
            this._labelPartCode.Name = "_labelPartCode";
            this._labelPartCode.Size = new System.Drawing.Size(108, 13);
            this._labelPartCode.TabIndex = 0;
            this._labelPartCode.Text = "_Participant code:";
            // 
            // _textPartURL
            // 
            this._textPartURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textPartURL.BackColor = System.Drawing.SystemColors.Control;
            this._textPartURL.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._textPartURL.Cursor = System.Windows.Forms.Cursors.Hand;
            this._textPartURL.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._textPartURL.ForeColor = System.Drawing.SystemColors.HotTrack;
            this._textPartURL.Location = new System.Drawing.Point(226, 8);
            this._textPartURL.Name = "_textPartURL";
            this._textPartURL.ReadOnly = true;
            this._textPartURL.Size = new System.Drawing.Size(424, 13);
            this._textPartURL.TabIndex = 2;
            this._textPartURL.Text = "http://evrotro.webbridge.example/meeting/777777777777";
            this._textPartURL.Click += new System.EventHandler(this.TextURL_Click);
            // 
            // MeetingForm
            // 
            this.AcceptButton = this._buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._buttonCancel;
            this.ClientSize = new System.Drawing.Size(691, 661);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MeetingForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "_Elderix Conference Settings";
            this.panelAdvanced.ResumeLayout(false);
            this.panelAdvanced.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxInviteeHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dataGridAttendees)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureExpander)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
