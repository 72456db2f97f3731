/*
 * Shows an About dialog whose labels are filled at load time from localized format strings, the
 * shared marketing version and three values the caller supplies through the About properties.
 * Those properties are read only in OnLoad, so they must be set before the form is shown; later
 * changes are not displayed. After loading, a separate thread plays a bundled audio resource once,
 * so the dialog appears without waiting for the sound.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Media;
using System.Windows.Forms;
using EvroTro.Tracing;

namespace EvroTro.UI
{
    public class AboutForm : DevExpress.XtraEditors.XtraForm
    {
        private System.Windows.Forms.PictureBox m_wndPixLogo;
        private DevExpress.XtraEditors.SimpleButton m_wndBnOK;
        private DevExpress.XtraEditors.LabelControl m_wndLabelVersion;
        private DevExpress.XtraEditors.LabelControl m_wndLabelProductName;
        private DevExpress.XtraEditors.LabelControl m_wndLabelAccessLicense;
        private DevExpress.XtraEditors.LabelControl m_wndLabelPatent;
        private DevExpress.XtraEditors.LabelControl m_wndLabelCopyright;

        private String m_sProductName;
        private String m_sBuildNumber;
        private String m_sAccessLicense;
        private System.ComponentModel.IContainer components = null;

        public AboutForm()
        {
            InitializeComponent();
        }
                
        /// <summary>
        /// Replaces the designer's placeholder texts. The version line joins the marketing string,
        /// three spaces and the formatted build number, so "EvroTro 15" comes first.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            m_wndLabelVersion.Text = MarketingVersion.MarketingVersionString + "   " +
                String.Format(Properties.LocalizableStrings.StringAboutBuildVersion, m_sBuildNumber);
            
			m_wndLabelProductName.Text = m_sProductName;
			m_wndLabelAccessLicense.Text = String.Format(Properties.LocalizableStrings.StringAboutAccessLicense, m_sAccessLicense);			
			m_wndLabelCopyright.Text = Properties.LocalizableStrings.StringAboutCopyright;
			m_wndLabelPatent.Text = Properties.LocalizableStrings.StringAboutPatent;
			m_wndBnOK.Text = Properties.LocalizableStrings.ButtonOK;

			this.Text = String.Format(Properties.LocalizableStrings.StringAbout, m_sProductName);

            // base.OnLoad raises the Load event, so any Load handlers already see the final texts.
            base.OnLoad(e);

            // PlaySync blocks until the sound ends, so running it on this thread keeps the dialog
            // responsive.
            System.Threading.Thread thread = new System.Threading.Thread(PlayAudio);
            thread.Start();
		}
		
        private static void PlayAudio()
        {
            // An unhandled exception on this worker thread would end the process, so any failure
            // is only traced.
            try {
                using (System.IO.Stream AudStream = Properties.Resources.AudLogo)
                using (SoundPlayer Player = new SoundPlayer(AudStream)) {
                    Player.PlaySync();
                }
            } catch (Exception e) {
                ShoreTrace.TraceLn("Unable to play About wave: " + e.Message);
            }
        }

		/// <summary>
		/// Read once in OnLoad, where it fills both the product label and the window caption.
		/// </summary>
		public String   AboutProductName {
			get { return m_sProductName; }
			set { m_sProductName = value; }
		}
	
        public String   AboutBuildNumber {
			get { return m_sBuildNumber; }
			set { m_sBuildNumber = value; }
		}

        public String AboutAccessLicense {
            get { return m_sAccessLicense; }
            set { m_sAccessLicense = value; }
        }

        #region Dispose
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_wndPixLogo = new System.Windows.Forms.PictureBox();
            this.m_wndBnOK = new DevExpress.XtraEditors.SimpleButton();
            this.m_wndLabelVersion = new DevExpress.XtraEditors.LabelControl();
            this.m_wndLabelProductName = new DevExpress.XtraEditors.LabelControl();
            this.m_wndLabelAccessLicense = new DevExpress.XtraEditors.LabelControl();
            this.m_wndLabelPatent = new DevExpress.XtraEditors.LabelControl();
            this.m_wndLabelCopyright = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_wndPixLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // m_wndPixLogo
            // 
            this.m_wndPixLogo.Image = global::EvroTro.UI.Properties.Resources.AboutLogo;
            this.m_wndPixLogo.Location = new System.Drawing.Point(-24, -12);
            this.m_wndPixLogo.Name = "m_wndPixLogo";
            this.m_wndPixLogo.Size = new System.Drawing.Size(390, 144);
            this.m_wndPixLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_wndPixLogo.TabIndex = 0;
            this.m_wndPixLogo.TabStop = false;
            // 
            // m_wndBnOK
            // 
            this.m_wndBnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_wndBnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_wndBnOK.Location = new System.Drawing.Point(146, 262);
            this.m_wndBnOK.Name = "m_wndBnOK";
            this.m_wndBnOK.Size = new System.Drawing.Size(75, 23);
            this.m_wndBnOK.TabIndex = 1;
            this.m_wndBnOK.Text = "OK";
            // 
            // m_wndLabelVersion
            // 
            this.m_wndLabelVersion.Location = new System.Drawing.Point(12, 119);
            this.m_wndLabelVersion.Name = "m_wndLabelVersion";
            this.m_wndLabelVersion.Size = new System.Drawing.Size(51, 13);
            this.m_wndLabelVersion.TabIndex = 2;
            this.m_wndLabelVersion.Text = "EvroTro 7";
            // 
            // m_wndLabelProductName
            // 
            this.m_wndLabelProductName.Location = new System.Drawing.Point(12, 145);
            this.m_wndLabelProductName.Name = "m_wndLabelProductName";
            this.m_wndLabelProductName.Size = new System.Drawing.Size(105, 13);
            this.m_wndLabelProductName.TabIndex = 4;
            this.m_wndLabelProductName.Text = "EvroTro Comunicator";
            // 
            // m_wndLabelAccessLicense
            // 
            this.m_wndLabelAccessLicense.Location = new System.Drawing.Point(12, 171);
            this.m_wndLabelAccessLicense.Name = "m_wndLabelAccessLicense";
            this.m_wndLabelAccessLicense.Size = new System.Drawing.Size(94, 13);
            this.m_wndLabelAccessLicense.TabIndex = 5;
            this.m_wndLabelAccessLicense.Text = "Professional Access";
            // 
            // m_wndLabelPatent
            // 
            this.m_wndLabelPatent.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.m_wndLabelPatent.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.m_wndLabelPatent.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_wndLabelPatent.Location = new System.Drawing.Point(12, 197);
            this.m_wndLabelPatent.Name = "m_wndLabelPatent";
            this.m_wndLabelPatent.Size = new System.Drawing.Size(342, 26);
            this.m_wndLabelPatent.TabIndex = 6;
            this.m_wndLabelPatent.Text = "This software is patentedThis software is patentedThis software is patentedThis s" +
    "oftware is patented";
            // 
            // m_wndLabelCopyright
            // 
            this.m_wndLabelCopyright.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_wndLabelCopyright.Location = new System.Drawing.Point(12, 239);
            this.m_wndLabelCopyright.Name = "m_wndLabelCopyright";
            this.m_wndLabelCopyright.Size = new System.Drawing.Size(342, 13);
            this.m_wndLabelCopyright.TabIndex = 7;
            this.m_wndLabelCopyright.Text = "Copyright Info";
            // 
            // AboutForm
            // 
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.CancelButton = this.m_wndBnOK;
            this.ClientSize = new System.Drawing.Size(366, 298);
            this.Controls.Add(this.m_wndLabelCopyright);
            this.Controls.Add(this.m_wndLabelPatent);
            this.Controls.Add(this.m_wndLabelProductName);
            this.Controls.Add(this.m_wndLabelAccessLicense);
            this.Controls.Add(this.m_wndLabelVersion);
            this.Controls.Add(this.m_wndBnOK);
            this.Controls.Add(this.m_wndPixLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "About EvroTro Comunicator";
            ((System.ComponentModel.ISupportInitialize)(this.m_wndPixLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
