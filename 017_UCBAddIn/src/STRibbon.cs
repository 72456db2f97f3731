/*
 * Drives the add-in's ribbon for an Outlook inspector. On load it localizes button labels and
 * tips. Conference button clicks go through the InspectorWrapper registered for the clicked
 * inspector, and button state is redrawn from that wrapper after each change. A second set of
 * handlers manages a call handling mode, stored as an integer user property on the appointment
 * held in m_chm_appItem: menu clicks write the property and update the menu's label and icon, a
 * write handler fills in a default from the busy status while the property is still zero, and the
 * close handler releases the held COM objects.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using EvroTro.Tracing;
using EvroTro.PCM.UCBUtils;
using Outlook = Microsoft.Office.Interop.Outlook;
using Resources = UCBAddIn.Properties.Resources;
using Microsoft.Office.Tools.Ribbon;

namespace UCBAddIn
{
    public partial class STRibbon
    {
        #region Event Handlers

        /// <summary>
        /// Assigns localized labels and tips to each conference control, then hands over to
        /// CHM_Ribbon_Load for the call handling part of loading.
        /// </summary>
        private void STRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            _groupEvroTro.DialogLauncher.ScreenTip = Properties.LocalizableStrings.TipTitleSettings;
            _groupEvroTro.DialogLauncher.SuperTip = Properties.LocalizableStrings.TipTextSettings;

            _buttonConference.Label = Properties.LocalizableStrings.ConferenceToggle;
            _buttonConference.ScreenTip = Properties.LocalizableStrings.TipTitleToggle;
            _buttonConference.SuperTip = Properties.LocalizableStrings.TipTextToggle;

            _buttonCreate.Label = Properties.LocalizableStrings.ConferenceCreate;
            _buttonCreate.ScreenTip = Properties.LocalizableStrings.TipTitleCreate;
            _buttonCreate.SuperTip = Properties.LocalizableStrings.TipTextCreate;

            _buttonDelete.Label = Properties.LocalizableStrings.ConferenceDelete;
            _buttonDelete.ScreenTip = Properties.LocalizableStrings.TipTitleDelete;
            _buttonDelete.SuperTip = Properties.LocalizableStrings.TipTextDelete;

            _buttonSettings.Label = Properties.LocalizableStrings.ConferenceSettings;
            _buttonSettings.ScreenTip = Properties.LocalizableStrings.TipTitleSettings;
            _buttonSettings.SuperTip = Properties.LocalizableStrings.TipTextSettings;

            CHM_Ribbon_Load(sender, e);
        }

        /// <summary>
        /// Acts as a toggle: it creates a conference when the wrapper has none, and otherwise asks
        /// for confirmation before removing it.
        /// </summary>
        private void ButtonConference_Click(object sender, RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.ButtonConference_Click: selected");

            // The control's context is cast to Inspector, so this handler expects to run on an
            // inspector ribbon; the wrapper for that window is looked up in the add-in's
            // InspectorWrappers collection.
            var wrp = Globals.ThisAddIn.InspectorWrappers[(Inspector)e.Control.Context];
            if (!wrp.HasMeeting)
            {
                Utils.CreateMeeting(wrp);
            }
            else
            {
                DialogResult res = MessageBox.Show(Properties.LocalizableStrings.ConfirmDelete,
                    Properties.LocalizableStrings.AssemblyTitle,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Only Yes removes the conference; No and Cancel both leave it in place.
                if (res == DialogResult.Yes)
                    Utils.RemoveMeeting(wrp, true);
            }
            // Runs on every path, including a declined removal, so the toggle's checked state and
            // the other buttons are read again from HasMeeting.
            UpdateControls(wrp);
        }

        private void DialogLauncherClick(object sender, RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.DialogLauncherClick: selected");

            var wrp = Globals.ThisAddIn.InspectorWrappers[(Inspector)e.Control.Context];
            wrp.DisplaySettingsDlg();
        }

        private void ButtonJoin_Click(object sender, RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.ButtonJoin_Click: selected");

            var wrp = Globals.ThisAddIn.InspectorWrappers[(Inspector)e.Control.Context];
            wrp.JoinConference();
        }

        private void ButtonCreate_Click(object sender, RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.ButtonCreate_Click: selected");

            var wrp = Globals.ThisAddIn.InspectorWrappers[(Inspector)e.Control.Context];
            // UpdateControls follows so that Create, Delete and Settings reflect whether a meeting
            // now exists.
            Utils.CreateMeeting(wrp);
            UpdateControls(wrp);
        }

        private void ButtonDelete_Click(object sender, RibbonControlEventArgs e)
        {
             ShoreTrace.TraceLn("STRibbon.ButtonDelete_Click: selected");

            var wrp = Globals.ThisAddIn.InspectorWrappers[(Inspector)e.Control.Context];
            // Unlike the toggle, this removes the conference without asking for confirmation.
            Utils.RemoveMeeting(wrp, true);
            UpdateControls(wrp);
        }

        /// <summary>
        /// Recomputes the visible, checked and enabled states of the conference controls from the
        /// wrapper's appointment and meeting flags; each click handler that changes the meeting
        /// calls it afterwards.
        /// </summary>
        public void UpdateControls(InspectorWrapper wrp)
        {
            // Group is always visible
            _groupEvroTro.Visible = true;

            // Toggle is visible for standard meeting types and enabled except for recurrences if wasn't a meeting
            _buttonConference.Visible = (wrp.Item.MeetingStatus == OlMeetingStatus.olMeeting ||
                                        wrp.Item.MeetingStatus == OlMeetingStatus.olNonMeeting);
            // Checked mirrors HasMeeting, so the toggle shows as pressed exactly when a conference
            // is attached.
            _buttonConference.Checked = wrp.HasMeeting;
            // Example: a single occurrence or exception of a recurring series has neither
            // olApptNotRecurring nor olApptMaster state, so the toggle is disabled there, while
            // the series master stays editable.
            _buttonConference.Enabled = wrp.Item.RecurrenceState == OlRecurrenceState.olApptNotRecurring ||
                                        wrp.Item.RecurrenceState == OlRecurrenceState.olApptMaster;

            // Group button enabled state tracks toggle or conference is available
            _groupEvroTro.DialogLauncher.Enabled = _buttonConference.Enabled && wrp.HasMeeting;

            // Enabled if there's a conference
            _buttonDelete.Enabled = _buttonSettings.Enabled = wrp.HasMeeting;

            // Enabled only if conference is not present
            _buttonCreate.Enabled = !wrp.HasMeeting;

            // Update screen tips
            if (wrp.IsMeetingOwned)
            {
                // When the user owns the meeting, the settings tips describe the conference form;
                // otherwise they describe the callback number.
                _groupEvroTro.DialogLauncher.ScreenTip = _buttonSettings.ScreenTip = Properties.LocalizableStrings.FormTitle;
                _groupEvroTro.DialogLauncher.SuperTip = _buttonSettings.SuperTip = Properties.LocalizableStrings.TipTextSettings;
            }
            else
            {
                _groupEvroTro.DialogLauncher.ScreenTip = _buttonSettings.ScreenTip = Properties.LocalizableStrings.CallbackNumberTitle;
                _groupEvroTro.DialogLauncher.SuperTip = _buttonSettings.SuperTip = Properties.LocalizableStrings.TipTextCallback;
            }
        }

        #endregion

        #region Call Handling Mode methods

        /// <summary>
        /// Releases the two COM references held for call handling and sets them to null, so a
        /// repeated close does not release them twice.
        /// </summary>
        private void CHM_Ribbon_Close(object sender, EventArgs e)
        {
            if (m_chm_inspector != null)
            {
                Marshal.ReleaseComObject(m_chm_inspector);
                m_chm_inspector = null;
            }
            if (m_chm_appItem != null)
            {
                Marshal.ReleaseComObject(m_chm_appItem);
                m_chm_appItem = null;
            }
            // Forcing a collection and waiting for finalizers lets any remaining runtime callable
            // wrappers for these Outlook objects be finalized now rather than at some later time.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Runs when the held appointment is written. Cancel is never set, so the save always goes
        /// ahead and this handler only adjusts the stored mode.
        /// </summary>
        private void m_chm_appItem_Write(ref bool Cancel)
        {
            Outlook.UserProperties props = null;
            Outlook.UserProperty prop = null;
            try
            {
                props = m_chm_appItem.UserProperties;
                // Passing true searches custom properties; a missing property leaves chm at zero,
                // the same as a stored zero.
                prop = props.Find(Resources.CallHandlingModeProp2, true);

                int chm = 0;
                if (prop != null) chm = (int)prop.Value;

                // If nothing is set, start by seeing if this is an ooo or busy appt
                if (chm == 0)
                {
                    // First set the CHM back to its standard value since the appt is now saved
                    if (m_chm_appItem.BusyStatus == OlBusyStatus.olFree)
                    {
                        // Free maps to Available; the busy and out-of-office checks below cannot
                        // also match, because BusyStatus holds a single value.
                        SetCallHandlingMode(m_chm_appItem, CallHandlingMode.Available);
                    }

                    // See if we should set in a meeting or ooo
                    if (m_chm_appItem.BusyStatus == OlBusyStatus.olBusy)
                    {
                        // The busy and out-of-office defaults come from RegistryData and are cast
                        // straight to CallHandlingMode; other statuses, such as tentative, leave
                        // the property untouched.
                        SetCallHandlingMode(m_chm_appItem, (CallHandlingMode)RegistryData.CalBusyCHM);
                    }
                    else if (m_chm_appItem.BusyStatus == OlBusyStatus.olOutOfOffice)
                    {
                        SetCallHandlingMode(m_chm_appItem, (CallHandlingMode)RegistryData.CalOutofOfficeCHM);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only traced; the save continues, and the finally block still
                // releases whichever COM objects were obtained.
                ShoreTrace.TraceLn("m_appItem_Write: EXCEPTION - " + ex);
            }
            finally
            {
                if (props != null)
                {
                    Marshal.ReleaseComObject(props);
                    props = null;
                }
                if (prop != null)
                {
                    Marshal.ReleaseComObject(prop);
                    prop = null;
                }
            }
        }

        /// <summary>
        /// Each of the six menu handlers traces the choice and writes the matching mode to the held
        /// appointment; if m_chm_appItem is null, the property access in SetCallHandlingMode throws
        /// and is only traced.
        /// </summary>
        private void available_Click(object sender, RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.available_Click: selected");
            SetCallHandlingMode(m_chm_appItem, CallHandlingMode.Available);
        }

        private void inAMeeting_Click(object sender, RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.inAMeeting_Click: selected");
            SetCallHandlingMode(m_chm_appItem, CallHandlingMode.InAMeeting);
        }

        private void outofOffice_Click(object sender, RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.outofOffice_Click: selected");
            SetCallHandlingMode(m_chm_appItem, CallHandlingMode.OutOfOffice);
        }

        private void vacation_Click(object sender, RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.vacation_Click: selected");
            SetCallHandlingMode(m_chm_appItem, CallHandlingMode.Vacation);
        }

        private void custom_Click(object sender, RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.custom_Click: selected");
            SetCallHandlingMode(m_chm_appItem, CallHandlingMode.Custom);
        }

        private void doNotDisturb_Click(object sender, RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.doNotDisturb_Click: selected");
            SetCallHandlingMode(m_chm_appItem, CallHandlingMode.DND);
        }

        /// <summary>
        /// Finds or creates the integer user property named by CallHandlingModeProp2 on appItem,
        /// stores the mode in it and updates the menu to match.
        /// </summary>
        private void SetCallHandlingMode(AppointmentItem appItem, CallHandlingMode value)
        {
            ShoreTrace.TraceLn("STRibbon.SetCallHandlingMode: CHM=" + value);

            Outlook.UserProperties props = null;
            Outlook.UserProperty prop = null;
            try
            {
                props = appItem.UserProperties;
                prop = props.Find(Resources.CallHandlingModeProp2, true);
                if (prop == null)
                {
                    // The property is created as olInteger so that the write handler can later
                    // read it back with an int cast.
                    prop = props.Add(Resources.CallHandlingModeProp2, Outlook.OlUserPropertyType.olInteger, null, null);
                }

                // The value is set on the item but not saved here; it persists when the
                // appointment is written.
                prop.Value = value;

                // Set the button icon to match the new value
                SetCHMMenu(value);
            }
            catch (Exception ex)
            {
                // If any step throws, the menu is left unchanged, because SetCHMMenu runs only
                // after the property write succeeds.
                ShoreTrace.TraceLn("SetCallHandlingMode: EXCEPTION - " + ex);
            }
            finally
            {
                if (props != null)
                {
                    Marshal.ReleaseComObject(props);
                    props = null;
                }
                if (prop != null)
                {
                    Marshal.ReleaseComObject(prop);
                    prop = null;
                }
            }
        }

        /// <summary>
        /// Shows the mode on the menu button as a localized label and icon; a mode with no case
        /// leaves the previous label and image.
        /// </summary>
        private void SetCHMMenu(CallHandlingMode mode)
        {
            switch (mode)
            {
                case CallHandlingMode.Available:
                    m_chmMenu.Label = Properties.LocalizableStrings.CHMAvailable;
                    m_chmMenu.Image = Resources.chm_standard;
                    break;
                case CallHandlingMode.InAMeeting:
                    m_chmMenu.Label = Properties.LocalizableStrings.CHMInAMeeting;
                    m_chmMenu.Image = Resources.chm_inameeting;
                    break;
                case CallHandlingMode.OutOfOffice:
                    m_chmMenu.Label = Properties.LocalizableStrings.CHMOutOfOffice;
                    m_chmMenu.Image = Resources.chm_outofoffice;
                    break;
                case CallHandlingMode.Vacation:
                    m_chmMenu.Label = Properties.LocalizableStrings.CHMVacation;
                    // Vacation and DND share the extended absence icon and differ only in their
                    // label.
                    m_chmMenu.Image = Resources.chm_extabsence;
                    break;
                case CallHandlingMode.Custom:
                    m_chmMenu.Label = Properties.LocalizableStrings.CHMCustom;
                    m_chmMenu.Image = Resources.chm_custom;
                    break;
                case CallHandlingMode.DND:
                    m_chmMenu.Label = Properties.LocalizableStrings.CHMDoNotDisturb;
                    m_chmMenu.Image = Resources.chm_extabsence;
                    break;

            }
        }

        #endregion
    }
}
