namespace EvroTro.PCM.Controls
{
	partial class ImportContactMessageBox
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_wndIcon = new DevExpress.XtraEditors.PictureEdit();
			this.m_wndPromptLabelControl = new DevExpress.XtraEditors.LabelControl();
			this.m_wndContinueButton = new DevExpress.XtraEditors.SimpleButton();
			this.m_wndCancelButton = new DevExpress.XtraEditors.SimpleButton();
			this.m_wndSelectCancelLabelControl = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.m_wndIcon.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// m_wndIcon
			// 
			this.m_wndIcon.Location = new System.Drawing.Point(12, 12);
			this.m_wndIcon.Name = "m_wndIcon";
			this.m_wndIcon.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.m_wndIcon.Properties.Appearance.Options.UseBackColor = true;
			this.m_wndIcon.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_wndIcon.Size = new System.Drawing.Size(37, 35);
			this.m_wndIcon.TabIndex = 6;
			// 
			// m_wndPromptLabelControl
			// 
			this.m_wndPromptLabelControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_wndPromptLabelControl.Location = new System.Drawing.Point(65, 12);
			this.m_wndPromptLabelControl.Name = "m_wndPromptLabelControl";
			this.m_wndPromptLabelControl.Size = new System.Drawing.Size(140, 13);
			this.m_wndPromptLabelControl.TabIndex = 7;
			this.m_wndPromptLabelControl.Text = "_The file you are importing...";
			// 
			// m_wndContinueButton
			// 
			this.m_wndContinueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_wndContinueButton.Location = new System.Drawing.Point(170, 135);
			this.m_wndContinueButton.Name = "m_wndContinueButton";
			this.m_wndContinueButton.Size = new System.Drawing.Size(75, 23);
			this.m_wndContinueButton.TabIndex = 8;
			this.m_wndContinueButton.Text = "_Continue";
			this.m_wndContinueButton.Click += new System.EventHandler(this.m_wndContinueButton_Click);
			// 
			// m_wndCancelButton
			// 
			this.m_wndCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_wndCancelButton.Location = new System.Drawing.Point(252, 135);
			this.m_wndCancelButton.Name = "m_wndCancelButton";
			this.m_wndCancelButton.Size = new System.Drawing.Size(75, 23);
			this.m_wndCancelButton.TabIndex = 9;
			this.m_wndCancelButton.Text = "_Cancel";
			this.m_wndCancelButton.Click += new System.EventHandler(this.m_wndCancelButton_Click);
			// 
			// m_wndSelectCancelLabelControl
			// 
			this.m_wndSelectCancelLabelControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_wndSelectCancelLabelControl.Location = new System.Drawing.Point(65, 105);
			this.m_wndSelectCancelLabelControl.Name = "m_wndSelectCancelLabelControl";
			this.m_wndSelectCancelLabelControl.Size = new System.Drawing.Size(271, 13);
			this.m_wndSelectCancelLabelControl.TabIndex = 10;
			this.m_wndSelectCancelLabelControl.Text = "_Select the Cancel button if you wish to stop the import.";
			// 
			// ImportContactMessageBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(501, 170);
			this.Controls.Add(this.m_wndSelectCancelLabelControl);
			this.Controls.Add(this.m_wndCancelButton);
			this.Controls.Add(this.m_wndContinueButton);
			this.Controls.Add(this.m_wndPromptLabelControl);
			this.Controls.Add(this.m_wndIcon);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImportContactMessageBox";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "ImportContactMessageBox";
			((System.ComponentModel.ISupportInitialize)(this.m_wndIcon.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private DevExpress.XtraEditors.PictureEdit m_wndIcon;
		private DevExpress.XtraEditors.LabelControl m_wndPromptLabelControl;
		private DevExpress.XtraEditors.SimpleButton m_wndContinueButton;
		private DevExpress.XtraEditors.SimpleButton m_wndCancelButton;
		private DevExpress.XtraEditors.LabelControl m_wndSelectCancelLabelControl;
	}
}
