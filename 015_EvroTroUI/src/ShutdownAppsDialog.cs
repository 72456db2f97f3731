/*
 * Shows the running programs that block an update and turns the user's choice into a DialogResult
 * of Retry, Ignore or Cancel. A caller fills the list through UpdateProcessList and reads
 * DialogResult after one of the three button handlers sets it and closes the form. The designer
 * code lays out the controls with English default captions, and OnLoad then replaces those
 * captions, the title and the message with localized strings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Win32;


namespace EvroTro.UI
{
    /// <summary>
    /// Displays the shutdown applications dialog.
    /// </summary>
    public class ShutdownAppsDialog : XtraForm
    {
        /// <summary>
        /// Holds designer-created components so that Dispose can release them; it stays null unless
        /// something is assigned to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl m_lblShutdownAppMsg;
        private DevExpress.XtraEditors.ListBoxControl m_listBoxApplications;
        private DevExpress.XtraEditors.SimpleButton m_btnTryAgain;
        private DevExpress.XtraEditors.SimpleButton m_btnIgnore;
        private DevExpress.XtraEditors.SimpleButton m_btnCancel;

        #region Constructor
        /// <summary>
        /// Constructor for the ShutdownAppsDialog.
        /// </summary>
        public ShutdownAppsDialog()
        {           
            InitializeComponent();
        }
        
        /// <summary>
        /// Used to initialized dlg settings.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises the Load event, so any Load subscriber runs before the localized
            // texts below replace the designer defaults.
            base.OnLoad(e);
            //Initialize Text.
            m_btnTryAgain.Text = EvroTro.UI.Properties.LocalizableStrings.ShutdownAppDialogTryAgain;
            m_btnIgnore.Text = EvroTro.UI.Properties.LocalizableStrings.ShutdownAppDialogIgnore;
            m_btnCancel.Text = EvroTro.UI.Properties.LocalizableStrings.ShutdownAppDialogCancel;
            Text = EvroTro.UI.Properties.LocalizableStrings.ShutdownAppDialogShutdownApp;
            m_lblShutdownAppMsg.Text = EvroTro.UI.Properties.LocalizableStrings.ShutdownAppDialogText;
        }

        /// <summary>
        /// Update the process list.
        /// </summary>
        public void UpdateProcessList(Process[] processes)
        {
            //clear items
            m_listBoxApplications.Items.Clear();

            // Each call replaces the whole list. Only process names are shown, so two instances of
            // one program appear as two identical entries, and an empty array leaves the list
            // blank.
            foreach (var p in processes)
            {
                m_listBoxApplications.Items.Add(p.ProcessName);
            }
        }

        #endregion
        #region Events
        /// <summary>
        /// Used to handle Try Again button click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_btnTryAgain_Click(object sender, EventArgs e)
        {
            // The result is set before Close so the caller reads Retry once the form has closed;
            // the Ignore and Cancel handlers follow the same order.
            DialogResult = DialogResult.Retry;
            Close();
        }
        /// <summary>
        /// Used to handle the ignore click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_btnIgnore_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Ignore;
            Close();
        }

        /// <summary>
        /// Used to handle close click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_btnCancel_Click(object sender, EventArgs e)
        {
            //Abort shutdown;     
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // disposing is false on the finalizer path, where managed objects must not be touched,
            // so components is released only on an explicit Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShutdownAppsDialog));
            this.m_lblShutdownAppMsg = new DevExpress.XtraEditors.LabelControl();
            this.m_listBoxApplications = new DevExpress.XtraEditors.ListBoxControl();
            this.m_btnTryAgain = new DevExpress.XtraEditors.SimpleButton();
            this.m_btnIgnore = new DevExpress.XtraEditors.SimpleButton();
            this.m_btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_listBoxApplications)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblShutdownAppMsg
            // 
            this.m_lblShutdownAppMsg.Appearance.Options.UseTextOptions = true;
            this.m_lblShutdownAppMsg.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.m_lblShutdownAppMsg.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.m_lblShutdownAppMsg.Location = new System.Drawing.Point(12, 9);
            this.m_lblShutdownAppMsg.Name = "m_lblShutdownAppMsg";
            this.m_lblShutdownAppMsg.Size = new System.Drawing.Size(257, 104);
            this.m_lblShutdownAppMsg.TabIndex = 0;
            this.m_lblShutdownAppMsg.Text = resources.GetString("m_lblShutdownAppMsg.Text");
            // 
            // m_listBoxApplications
            // 
            this.m_listBoxApplications.Location = new System.Drawing.Point(12, 122);
            this.m_listBoxApplications.Name = "m_listBoxApplications";
            this.m_listBoxApplications.Size = new System.Drawing.Size(257, 129);
            this.m_listBoxApplications.TabIndex = 1;
            // 
            // m_btnTryAgain
            // 
            this.m_btnTryAgain.Location = new System.Drawing.Point(32, 257);
            this.m_btnTryAgain.Name = "m_btnTryAgain";
            this.m_btnTryAgain.Size = new System.Drawing.Size(75, 23);
            this.m_btnTryAgain.TabIndex = 2;
            this.m_btnTryAgain.Text = "Try Again";
            this.m_btnTryAgain.Click += new System.EventHandler(this.m_btnTryAgain_Click);
            // 
            // m_btnIgnore
            // 
            this.m_btnIgnore.Location = new System.Drawing.Point(113, 257);
            this.m_btnIgnore.Name = "m_btnIgnore";
            this.m_btnIgnore.Size = new System.Drawing.Size(75, 23);
            this.m_btnIgnore.TabIndex = 3;
            this.m_btnIgnore.Text = "Ignore";
            this.m_btnIgnore.Click += new System.EventHandler(this.m_btnIgnore_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Location = new System.Drawing.Point(194, 257);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 4;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // ShutdownAppsDialog
            // 
            this.ClientSize = new System.Drawing.Size(281, 283);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnIgnore);
            this.Controls.Add(this.m_btnTryAgain);
            this.Controls.Add(this.m_listBoxApplications);
            this.Controls.Add(this.m_lblShutdownAppMsg);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ShutdownAppsDialog";
            this.Text = "Shutdown Applications";
            ((System.ComponentModel.ISupportInitialize)(this.m_listBoxApplications)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
