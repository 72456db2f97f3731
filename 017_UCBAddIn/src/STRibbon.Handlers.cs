/*
 * Handles the ribbon controls of an Outlook inspector, in two groups. The conference buttons take
 * the Inspector from the control's context and use it as a key to find its InspectorWrapper in the
 * add-in's dictionary. They act through Utils or the wrapper, then call UpdateControls so the
 * group's state matches the wrapper again. The call handling mode handlers store a mode as an
 * integer user property on the appointment held in m_chm_appItem, and mirror that mode in the
 * menu's label and image. STRibbon_Load sets the localized text first, and CHM_Ribbon_Close
 * releases the two COM references held for the menu.
 */
using System;
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;
using Tools = Microsoft.Office.Tools.Ribbon;
using EvroTro.Tracing;
using UCBAddIn.Properties;
using System.Windows.Forms;

namespace UCBAddIn
{
    public partial class STRibbon : Tools.RibbonBase
    {
        /// <summary>
        /// Inspector held for the call handling mode menu; CHM_Ribbon_Close releases it and sets it
        /// to null.
        /// </summary>
        private Outlook.Inspector m_chm_inspector = null;
        /// <summary>
        /// Appointment that every call handling mode click and the Write handler read and change;
        /// CHM_Ribbon_Close releases it.
        /// </summary>
        private Outlook.AppointmentItem m_chm_appItem = null;

        /// <summary>
        /// Controls whose captions are set in STRibbon_Load and whose visible, enabled and checked
        /// state is set in UpdateControls.
        /// </summary>
        internal Tools.RibbonGroup _groupEvroTro;
        internal Tools.RibbonButton _buttonJoinMain;
        internal Tools.RibbonSplitButton _buttonConference;
        internal Tools.RibbonButton _buttonCreate;
        internal Tools.RibbonButton _buttonJoin;
        internal Tools.RibbonButton _buttonSettings;
        internal Tools.RibbonButton _buttonDelete;
        internal Tools.RibbonMenu m_chmMenu;

        #region Custom Menu events
        /// <summary>
        /// Gives each control its localized label, screen tip and super tip, then runs the call
        /// handling mode load step. The settings button and dialog launcher start with the same
        /// tips, and UpdateControls later replaces both according to ownership.
        /// </summary>
        private void STRibbon_Load(object sender, Tools.RibbonUIEventArgs e)
        {
            //
            // Initialize the "dynamic string" for localization
            //
            _groupEvroTro.DialogLauncher.ScreenTip = LocalizableStrings.TipTitleSettings;
            _groupEvroTro.DialogLauncher.SuperTip = LocalizableStrings.TipTextSettings;

            _buttonConference.Label = LocalizableStrings.ConferenceToggle;
            _buttonConference.ScreenTip = LocalizableStrings.TipTitleToggle;
            _buttonConference.SuperTip = LocalizableStrings.TipTextToggle;

            _buttonJoinMain.Label = LocalizableStrings.ConferenceJoin;
            _buttonJoinMain.ScreenTip = LocalizableStrings.TipTitleJoin;
            _buttonJoinMain.SuperTip = LocalizableStrings.TipTextJoin;

            _buttonCreate.Label = LocalizableStrings.ConferenceCreate;
            _buttonCreate.ScreenTip = LocalizableStrings.TipTitleCreate;
            _buttonCreate.SuperTip = LocalizableStrings.TipTextCreate;

            _buttonDelete.Label = LocalizableStrings.ConferenceDelete;
            _buttonDelete.ScreenTip = LocalizableStrings.TipTitleDelete;
            _buttonDelete.SuperTip = LocalizableStrings.TipTextDelete;

            _buttonJoin.Label = LocalizableStrings.ConferenceJoinShort;
            _buttonJoin.ScreenTip = LocalizableStrings.TipTitleJoin;
            _buttonJoin.SuperTip = LocalizableStrings.TipTextJoin;

            _buttonSettings.Label = LocalizableStrings.ConferenceSettings;
            _buttonSettings.ScreenTip = LocalizableStrings.TipTitleSettings;
            _buttonSettings.SuperTip = LocalizableStrings.TipTextSettings;

            // Call Handling State CHM
            CHM_Ribbon_Load(sender, e);
        }

        /// <summary>
        /// Toggles the conference: it creates one when the wrapper has none, and otherwise removes
        /// it only when the user answers Yes. No and Cancel both keep the meeting. UpdateControls
        /// runs in every case, so the checked state follows the result.
        /// </summary>
        private void ButtonConference_Click(object sender, Tools.RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.ButtonConference_Click: selected");
            Dictionary<Outlook.Inspector, InspectorWrapper> inspectors = Globals.ThisAddIn.InspectorWrappers;
            // The dictionary indexer throws KeyNotFoundException when this inspector has no
            // wrapper entry.
            InspectorWrapper wrp = inspectors[(Outlook.Inspector)e.Control.Context];
            if (wrp.HasMeeting == false)
            {
                Utils.CreateMeeting(wrp);
            }
            else
            {
                if (MessageBox.Show(LocalizableStrings.ConfirmDelete,
                                    LocalizableStrings.AssemblyTitle,
                                    MessageBoxButtons.YesNoCancel,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    Utils.RemoveMeeting(wrp, true);
                }
            }

            UpdateControls(wrp);
        }

        /// <summary>
        /// Opens the wrapper's settings dialog; no refresh follows, so control state stays as it
        /// was.
        /// </summary>
        private void DialogLauncherClick(object sender, Tools.RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.DialogLauncherClick: selected");
            Dictionary<Outlook.Inspector, InspectorWrapper> inspectors = Globals.ThisAddIn.InspectorWrappers;
            InspectorWrapper wrp = inspectors[(Outlook.Inspector)e.Control.Context];
            wrp.DisplaySettingsDlg();
        }

        private void ButtonJoin_Click(object sender, Tools.RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.ButtonJoin_Click: selected");
            Dictionary<Outlook.Inspector, InspectorWrapper> inspectors = Globals.ThisAddIn.InspectorWrappers;
            InspectorWrapper wrp = inspectors[(Outlook.Inspector)e.Control.Context];
            wrp.JoinConference();
        }

        /// <summary>
        /// Creates a meeting without checking HasMeeting; UpdateControls disables this button while
        /// a meeting exists.
        /// </summary>
        private void ButtonCreate_Click(object sender, Tools.RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.ButtonCreate_Click: selected");
            Dictionary<Outlook.Inspector, InspectorWrapper> inspectors = Globals.ThisAddIn.InspectorWrappers;
            InspectorWrapper wrp = inspectors[(Outlook.Inspector)e.Control.Context];
            Utils.CreateMeeting(wrp);
            UpdateControls(wrp);
        }

        /// <summary>
        /// Removes the meeting without asking, unlike the toggle path, which asks for confirmation
        /// first.
        /// </summary>
        private void ButtonDelete_Click(object sender, Tools.RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.ButtonDelete_Click: selected");
            Dictionary<Outlook.Inspector, InspectorWrapper> inspectors = Globals.ThisAddIn.InspectorWrappers;
            InspectorWrapper wrp = inspectors[(Outlook.Inspector)e.Control.Context];
            Utils.RemoveMeeting(wrp, true);
            UpdateControls(wrp);
        }

        /// <summary>
        /// Sets visibility, enabled and checked state from the wrapper. Example: an owned,
        /// non-recurring item with a meeting shows the toggle checked and enabled, enables the
        /// launcher, delete, settings and both join buttons, and disables create. An occurrence of
        /// a series disables the toggle and launcher even when a meeting exists.
        /// </summary>
        public void UpdateControls(InspectorWrapper wrp)
        {
            _groupEvroTro.Visible = true;
            _buttonConference.Visible = wrp.IsMeetingOwned;
            _buttonConference.Checked = wrp.HasMeeting;

            // Only a single appointment or the master of a series may toggle a conference.
            _buttonConference.Enabled = ((wrp.Item.RecurrenceState == Outlook.OlRecurrenceState.olApptNotRecurring) ||
                                         (wrp.Item.RecurrenceState == Outlook.OlRecurrenceState.olApptMaster));

            // The launcher needs both an editable item and an existing meeting.
            _groupEvroTro.DialogLauncher.Enabled = (_buttonConference.Enabled && wrp.HasMeeting);

            _buttonDelete.Enabled = _buttonSettings.Enabled = wrp.HasMeeting;

            _buttonJoinMain.Enabled = _buttonJoin.Enabled = wrp.HasMeeting;

            _buttonCreate.Enabled = !wrp.HasMeeting;

            // The owner sees the settings tips; anyone else sees the callback number tips on the
            // same two controls.
            if (wrp.IsMeetingOwned)
            {
                _groupEvroTro.DialogLauncher.ScreenTip = _buttonSettings.ScreenTip = LocalizableStrings.FormTitle;
                _groupEvroTro.DialogLauncher.SuperTip = _buttonSettings.SuperTip = LocalizableStrings.TipTextSettings;
            }
            else
            {
                _groupEvroTro.DialogLauncher.ScreenTip = _buttonSettings.ScreenTip = LocalizableStrings.CallbackNumberTitle;
                _groupEvroTro.DialogLauncher.SuperTip = _buttonSettings.SuperTip = LocalizableStrings.TipTextCallback;
            }

            // The join buttons are shown only when the server adapter reports web access. If
            // reading that throws, the six buttons are disabled, but the launcher and the group
            // keep the state set above.
            try
            {
                _buttonJoinMain.Visible = _buttonJoin.Visible = UCBServerAdapter.Instance.UCBEnableWeb;
            }
            catch (Exception ex)
            {
                // since we can't get HADES info - deactive all controls
                ShoreTrace.TraceLn("STRibbon.UpdateControls: disabling conf buttons due to EXCEPTION - " + ex.ToString());

                _buttonConference.Enabled = false;
                _buttonCreate.Enabled = false;
                _buttonDelete.Enabled = false;
                _buttonJoin.Enabled = false;
                _buttonJoinMain.Enabled = false;
                _buttonSettings.Enabled = false;
            }

        }

        #endregion

        #region Call Handling Mode Menu

        /// <summary>
        /// Releases each held COM reference once and nulls the field, so a repeated close skips it.
        /// Collect followed by WaitForPendingFinalizers lets finalizers of other runtime wrappers
        /// run now.
        /// </summary>
        private void CHM_Ribbon_Close(object sender, EventArgs e)
        {
            // pointers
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

            // force garbage collection
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Matches the appointment's Write event. A nonzero stored mode is kept. A missing property
        /// counts as 0, and then the mode is taken from registry settings by busy status. Example:
        /// no property and olOutOfOffice store CalOutofOfficeCHM. Free or tentative items are left
        /// alone. Errors are only traced and Cancel is never set, so the save goes on.
        /// </summary>
        private void m_chm_appItem_Write(ref bool Cancel)
        {
            Microsoft.Office.Interop.Outlook.UserProperties props = null;
            Microsoft.Office.Interop.Outlook.UserProperty prop = null;
            try
            {
                // check to see if a CHM was set in the item by us
                // if so - NOP ... UserMenus area handling it
                props = m_chm_appItem.UserProperties;
                prop = props.Find(Resources.CallHandlingModeProp2, true);

                int value = 0;
                if (prop != null)
                    value = (int)prop.Value;

                // we are in NOP if value != 0, so only happen here is the value == 0
                if (value == 0)
                {
                    if (m_chm_appItem.BusyStatus == Outlook.OlBusyStatus.olBusy)
                        SetCallHandlingMode(m_chm_appItem, (EvroTro.CAS.Api.Outlook.CallHandlingMode)RegistryData.CalBusyCHM);
                    else if (m_chm_appItem.BusyStatus == Outlook.OlBusyStatus.olOutOfOffice)
                        SetCallHandlingMode(m_chm_appItem, (EvroTro.CAS.Api.Outlook.CallHandlingMode)RegistryData.CalOutofOfficeCHM);
                }
            }
            catch (Exception ex)
            {
                ShoreTrace.TraceLn("m_appItem_Write: EXCEPTION - " + ex.ToString());
            }
            finally
            {
                // Released in finally, so the COM objects are freed on both the success path and
                // the exception path.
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
        /// Each menu click writes one fixed mode to the held appointment through
        /// SetCallHandlingMode.
        /// </summary>
        private void available_Click(object sender, Tools.RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.available_Click: selected");
            SetCallHandlingMode(m_chm_appItem, EvroTro.CAS.Api.Outlook.CallHandlingMode.Available);
        }

        private void inAMeeting_Click(object sender, Tools.RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.inAMeeting_Click: selected");
            SetCallHandlingMode(m_chm_appItem, EvroTro.CAS.Api.Outlook.CallHandlingMode.InAMeeting);
        }

        private void outofOffice_Click(object sender, Tools.RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.outofOffice_Click: selected");
            SetCallHandlingMode(m_chm_appItem, EvroTro.CAS.Api.Outlook.CallHandlingMode.OutOfOffice);
        }

        private void vacation_Click(object sender, Tools.RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.vacation_Click: selected");
            SetCallHandlingMode(m_chm_appItem, EvroTro.CAS.Api.Outlook.CallHandlingMode.Vacation);
        }

        private void custom_Click(object sender, Tools.RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.custom_Click: selected");
            SetCallHandlingMode(m_chm_appItem, EvroTro.CAS.Api.Outlook.CallHandlingMode.Custom);
        }

        private void doNotDisturb_Click(object sender, Tools.RibbonControlEventArgs e)
        {
            ShoreTrace.TraceLn("STRibbon.doNotDisturb_Click: selected");
            SetCallHandlingMode(m_chm_appItem, EvroTro.CAS.Api.Outlook.CallHandlingMode.DoNotDisturb);
        }

        /// <summary>
        /// Searches custom fields as well (second argument true) and adds the property as an
        /// integer if it is absent, then stores the value. The menu is updated only after the write
        /// succeeds; a failure is traced and leaves the menu as it was. The item is not saved here.
        /// </summary>
        private void SetCallHandlingMode(Microsoft.Office.Interop.Outlook.AppointmentItem appItem, EvroTro.CAS.Api.Outlook.CallHandlingMode value)
        {
            Microsoft.Office.Interop.Outlook.UserProperties props = null;
            Microsoft.Office.Interop.Outlook.UserProperty prop = null;
            try
            {
                // save it
                props = appItem.UserProperties;
                prop = props.Find(Resources.CallHandlingModeProp2, true);
                if (prop == null)
                    prop = props.Add(Resources.CallHandlingModeProp2, Microsoft.Office.Interop.Outlook.OlUserPropertyType.olInteger, null, null);
                // The enum value goes into the olInteger property, which the Write handler reads
                // back as an int.
                prop.Value = value;
                SetCHMMenu(value);
            }
            catch (Exception ex)
            {
                ShoreTrace.TraceLn("SetCallHandlingMode: EXCEPTION - " + ex.ToString());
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
        /// Maps each mode to a label and image. Vacation and DoNotDisturb share the same image, and
        /// any mode value not listed leaves the menu unchanged.
        /// </summary>
        private void SetCHMMenu(EvroTro.CAS.Api.Outlook.CallHandlingMode mode)
        {
            switch (mode)
            {
                case EvroTro.CAS.Api.Outlook.CallHandlingMode.Available:
                    m_chmMenu.Label = LocalizableStrings.CHMAvailable;
                    m_chmMenu.Image = Resources.chm_standard;
                    return;
                case EvroTro.CAS.Api.Outlook.CallHandlingMode.InAMeeting:
                    m_chmMenu.Label = LocalizableStrings.CHMInAMeeting;
                    m_chmMenu.Image = Resources.chm_inameeting;
                    return;
                case EvroTro.CAS.Api.Outlook.CallHandlingMode.OutOfOffice:
                    m_chmMenu.Label = LocalizableStrings.CHMOutOfOffice;
                    m_chmMenu.Image = Resources.chm_outofoffice;
                    return;
                case EvroTro.CAS.Api.Outlook.CallHandlingMode.Vacation:
                    m_chmMenu.Label = LocalizableStrings.CHMVacation;
                    m_chmMenu.Image = Resources.chm_extabsence;
                    return;
                case EvroTro.CAS.Api.Outlook.CallHandlingMode.Custom:
                    m_chmMenu.Label = LocalizableStrings.CHMCustom;
                    m_chmMenu.Image = Resources.chm_custom;
                    return;
                case EvroTro.CAS.Api.Outlook.CallHandlingMode.DoNotDisturb:
                    m_chmMenu.Label = LocalizableStrings.CHMDoNotDisturb;
                    m_chmMenu.Image = Resources.chm_extabsence;
                    return;
            }
        }

        #endregion
    }
}
