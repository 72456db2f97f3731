using EvroTro.CAS.Api.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Outlook = Microsoft.Office.Interop.Outlook;
using Resources = UCBAddIn.Properties.Resources;

namespace UCBAddIn
{
    public partial class STRibbon
    {
        internal Microsoft.Office.Tools.Ribbon.RibbonTab _tabEvroTro;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup _groupCHM;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton m_chmAvailable;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton m_chmInAMeeting;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton m_chmOutOfOffice;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton m_chmVacation;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton m_chmCustom;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton m_chmDoNotDisturb;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._tabEvroTro = this.Factory.CreateRibbonTab();
            this._groupEvroTro = this.Factory.CreateRibbonGroup();
            this._buttonJoinMain = this.Factory.CreateRibbonButton();
            this._buttonConference = this.Factory.CreateRibbonSplitButton();
            this._buttonCreate = this.Factory.CreateRibbonButton();
            this._buttonJoin = this.Factory.CreateRibbonButton();
            this._buttonSettings = this.Factory.CreateRibbonButton();
            this._buttonDelete = this.Factory.CreateRibbonButton();
            this._groupCHM = this.Factory.CreateRibbonGroup();
            this.m_chmMenu = this.Factory.CreateRibbonMenu();
            this.m_chmAvailable = this.Factory.CreateRibbonButton();
            this.m_chmInAMeeting = this.Factory.CreateRibbonButton();
            this.m_chmOutOfOffice = this.Factory.CreateRibbonButton();
            this.m_chmVacation = this.Factory.CreateRibbonButton();
            this.m_chmCustom = this.Factory.CreateRibbonButton();
            this.m_chmDoNotDisturb = this.Factory.CreateRibbonButton();
            RibbonDialogLauncher launcher = this.Factory.CreateRibbonDialogLauncher();
            // 
            // _tabEvroTro
            // 
            this._tabEvroTro.Groups.Add(this._groupEvroTro);
            this._tabEvroTro.Groups.Add(this._groupCHM);
            this._tabEvroTro.Label = "EvroTro";
            this._tabEvroTro.Name = "_tabEvroTro";
            // 
            // _groupEvroTro
            // 
            this._groupEvroTro.DialogLauncher = launcher;
            this._groupEvroTro.Items.Add(this._buttonJoinMain);
            this._groupEvroTro.Items.Add(this._buttonConference);
            this._groupEvroTro.Label = Properties.LocalizableStrings.AssemblyTitle;
            this._groupEvroTro.Name = "_groupEvroTro";
            this._groupEvroTro.DialogLauncherClick += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.DialogLauncherClick);
            // 
            // _buttonJoinMain
            // 
            this._buttonJoinMain.Image = Resources.join;
            this._buttonJoinMain.Name = "_buttonJoinMain";
            this._buttonJoinMain.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonJoin_Click);
            // 
            // _buttonConference
            // 
            this._buttonConference.ButtonType = Microsoft.Office.Tools.Ribbon.RibbonButtonType.ToggleButton;
            this._buttonConference.Items.Add(this._buttonCreate);
            this._buttonConference.Items.Add(this._buttonJoin);
            this._buttonConference.Items.Add(this._buttonSettings);
            this._buttonConference.Items.Add(this._buttonDelete);
            this._buttonConference.Name = "_buttonConference";
            this._buttonConference.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonConference_Click);
            // 
            // _buttonCreate
            // 
            this._buttonCreate.Name = "_buttonCreate";
            this._buttonCreate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonCreate_Click);
            // 
            // _buttonJoin
            // 
            this._buttonJoin.Image = Resources.join;
            this._buttonJoin.Name = "_buttonJoin";
            this._buttonJoin.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonJoin_Click);
            // 
            // _buttonSettings
            // 
            this._buttonSettings.Name = "_buttonSettings";
            this._buttonSettings.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.DialogLauncherClick);
            // 
            // _buttonDelete
            // 
            this._buttonDelete.Name = "_buttonDelete";
            this._buttonDelete.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonDelete_Click);
            // 
            // _groupCHM
            // 
            this._groupCHM.Items.Add(this.m_chmMenu);
            this._groupCHM.Label = Properties.LocalizableStrings.CallHandlingMode;
            this._groupCHM.Name = "_groupCHM";
            // 
            // m_chmMenu
            // 
            this.m_chmMenu.Items.Add(this.m_chmAvailable);
            this.m_chmMenu.Items.Add(this.m_chmInAMeeting);
            this.m_chmMenu.Items.Add(this.m_chmOutOfOffice);
            this.m_chmMenu.Items.Add(this.m_chmVacation);
            this.m_chmMenu.Items.Add(this.m_chmCustom);
            this.m_chmMenu.Items.Add(this.m_chmDoNotDisturb);
            this.m_chmMenu.Label = Properties.LocalizableStrings.CHMAvailable;
            this.m_chmMenu.Image = Resources.chm_standard;
            this.m_chmMenu.Name = "m_chmMenu";
            this.m_chmMenu.ScreenTip = Properties.LocalizableStrings.CallHandlingMode;
            this.m_chmMenu.SuperTip = Properties.LocalizableStrings.CHMToolTip;
            // 
            // the menu's modes
            // 
            this.m_chmAvailable.Image = Resources.chm_standard;
            this.m_chmAvailable.Label = Properties.LocalizableStrings.CHMAvailable;
            this.m_chmAvailable.Name = "m_chmAvailable";
            this.m_chmAvailable.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.available_Click);
            this.m_chmInAMeeting.Image = Resources.chm_inameeting;
            this.m_chmInAMeeting.Label = Properties.LocalizableStrings.CHMInAMeeting;
            this.m_chmInAMeeting.Name = "m_chmInAMeeting";
            this.m_chmInAMeeting.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.inAMeeting_Click);
            this.m_chmOutOfOffice.Image = Resources.chm_outofoffice;
            this.m_chmOutOfOffice.Label = Properties.LocalizableStrings.CHMOutOfOffice;
            this.m_chmOutOfOffice.Name = "m_chmOutOfOffice";
            this.m_chmOutOfOffice.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.outofOffice_Click);
            this.m_chmVacation.Image = Resources.chm_extabsence;
            this.m_chmVacation.Label = Properties.LocalizableStrings.CHMVacation;
            this.m_chmVacation.Name = "m_chmVacation";
            this.m_chmVacation.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.vacation_Click);
            this.m_chmCustom.Image = Resources.chm_custom;
            this.m_chmCustom.Label = Properties.LocalizableStrings.CHMCustom;
            this.m_chmCustom.Name = "m_chmCustom";
            this.m_chmCustom.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.custom_Click);
            this.m_chmDoNotDisturb.Image = Resources.chm_extabsence;
            this.m_chmDoNotDisturb.Label = Properties.LocalizableStrings.CHMDoNotDisturb;
            this.m_chmDoNotDisturb.Name = "m_chmDoNotDisturb";
            this.m_chmDoNotDisturb.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.doNotDisturb_Click);
            // 
            // STRibbon
            // 
            this.RibbonType = "Microsoft.Outlook.Appointment";
            this.Tabs.Add(this._tabEvroTro);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.STRibbon_Load);
            this.Close += new System.EventHandler(this.CHM_Ribbon_Close);
        }

        /// <summary>
        /// The ribbon loads for an appointment's window: the menu shows the appointment's call handling mode,
        /// and saving the appointment without one gives it the mode its busy status calls for.
        /// </summary>
        private void CHM_Ribbon_Load(object sender, Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs e)
        {
            if (m_chm_appItem != null)
            {
                ((Outlook.ItemEvents_10_Event)m_chm_appItem).Write -= m_chm_appItem_Write;
            }
            m_chm_inspector = this.Context as Outlook.Inspector;
            m_chm_appItem = m_chm_inspector == null ? null : m_chm_inspector.CurrentItem as Outlook.AppointmentItem;
            if (m_chm_appItem == null)
            {
                return;
            }
            ((Outlook.ItemEvents_10_Event)m_chm_appItem).Write += m_chm_appItem_Write;

            Outlook.UserProperty prop = m_chm_appItem.UserProperties.Find(Resources.CallHandlingModeProp2, true);
            SetCHMMenu(prop != null ? (CallHandlingMode)(int)prop.Value : CallHandlingMode.Available);
        }
    }
}
