namespace EvroTro.PCM.Controls
{
	partial class ImportConflictDialog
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
            this.m_wndRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.m_wndApplyCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.m_wndOKButton = new DevExpress.XtraEditors.SimpleButton();
            this.m_conflictNotifLabel = new DevExpress.XtraEditors.LabelControl();
            this.m_wndIcon = new DevExpress.XtraEditors.PictureEdit();
            this.m_optionPromptLabel = new DevExpress.XtraEditors.LabelControl();
            this.m_contactNameLabel = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_wndRadioGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_wndApplyCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_wndIcon.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_wndRadioGroup
            // 
            this.m_wndRadioGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_wndRadioGroup.EditValue = EvroTro.PCM.Controls.ImportConflictDialog.ResolutionChoice.KeepExistingContact;
            this.m_wndRadioGroup.Location = new System.Drawing.Point(8, 127);
            this.m_wndRadioGroup.Name = "m_wndRadioGroup";
            this.m_wndRadioGroup.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.m_wndRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.m_wndRadioGroup.Properties.Appearance.Options.UseTextOptions = true;
            this.m_wndRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(EvroTro.PCM.Controls.ImportConflictDialog.ResolutionChoice.KeepExistingContact, "_Keep the existing contact and discard the imported information"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(EvroTro.PCM.Controls.ImportConflictDialog.ResolutionChoice.ReplaceExistingContact, "_Replace the existing contact with the imported information")});
            this.m_wndRadioGroup.Size = new System.Drawing.Size(407, 67);
            this.m_wndRadioGroup.TabIndex = 0;
            // 
            // m_wndApplyCheckEdit
            // 
            this.m_wndApplyCheckEdit.Location = new System.Drawing.Point(10, 200);
            this.m_wndApplyCheckEdit.Name = "m_wndApplyCheckEdit";
            this.m_wndApplyCheckEdit.Properties.Caption = "_Apply this choice to all conflicts";
            this.m_wndApplyCheckEdit.Size = new System.Drawing.Size(360, 19);
            this.m_wndApplyCheckEdit.TabIndex = 1;
            // 
            // m_wndOKButton
            // 
            this.m_wndOKButton.Location = new System.Drawing.Point(156, 225);
            this.m_wndOKButton.Name = "m_wndOKButton";
            this.m_wndOKButton.Size = new System.Drawing.Size(75, 23);
            this.m_wndOKButton.TabIndex = 3;
            this.m_wndOKButton.Text = "OK";
            this.m_wndOKButton.Click += new System.EventHandler(this.m_wndOKButton_Click);
            // 
            // m_conflictNotifLabel
            // 
            this.m_conflictNotifLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_conflictNotifLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.m_conflictNotifLabel.Location = new System.Drawing.Point(80, 12);
            this.m_conflictNotifLabel.Name = "m_conflictNotifLabel";
            this.m_conflictNotifLabel.Size = new System.Drawing.Size(337, 26);
            this.m_conflictNotifLabel.TabIndex = 4;
            this.m_conflictNotifLabel.Text = "_The file you are importing contains a contact with the same name as an existing" +
                " contact in your personal directory.";
            // 
            // m_wndIcon
            // 
            this.m_wndIcon.Location = new System.Drawing.Point(12, 12);
            this.m_wndIcon.Name = "m_wndIcon";
            this.m_wndIcon.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.m_wndIcon.Properties.Appearance.Options.UseBackColor = true;
            this.m_wndIcon.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_wndIcon.Size = new System.Drawing.Size(37, 35);
            this.m_wndIcon.TabIndex = 5;
            // 
            // m_optionPromptLabel
            // 
            this.m_optionPromptLabel.Location = new System.Drawing.Point(8, 108);
            this.m_optionPromptLabel.Name = "m_optionPromptLabel";
            this.m_optionPromptLabel.Size = new System.Drawing.Size(135, 13);
            this.m_optionPromptLabel.TabIndex = 6;
            this.m_optionPromptLabel.Text = "_What would you like to do?";
            // 
            // m_contactNameLabel
            // 
            this.m_contactNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_contactNameLabel.Appearance.Options.UseTextOptions = true;
            this.m_contactNameLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.m_contactNameLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.m_contactNameLabel.Location = new System.Drawing.Point(79, 68);
            this.m_contactNameLabel.Name = "m_contactNameLabel";
            this.m_contactNameLabel.Size = new System.Drawing.Size(336, 13);
            this.m_contactNameLabel.TabIndex = 7;
            this.m_contactNameLabel.Text = "_The contact name is: Anonymous Person";
            // 
            // ImportConflictDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(431, 260);
            this.Controls.Add(this.m_contactNameLabel);
            this.Controls.Add(this.m_optionPromptLabel);
            this.Controls.Add(this.m_wndIcon);
            this.Controls.Add(this.m_conflictNotifLabel);
            this.Controls.Add(this.m_wndOKButton);
            this.Controls.Add(this.m_wndApplyCheckEdit);
            this.Controls.Add(this.m_wndRadioGroup);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportConflictDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ImportConflictDialog";
            ((System.ComponentModel.ISupportInitialize)(this.m_wndRadioGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_wndApplyCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_wndIcon.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private DevExpress.XtraEditors.RadioGroup m_wndRadioGroup;
		private DevExpress.XtraEditors.CheckEdit m_wndApplyCheckEdit;
		private DevExpress.XtraEditors.SimpleButton m_wndOKButton;
		private DevExpress.XtraEditors.LabelControl m_conflictNotifLabel;
		private DevExpress.XtraEditors.PictureEdit m_wndIcon;
		private DevExpress.XtraEditors.LabelControl m_optionPromptLabel;
		private DevExpress.XtraEditors.LabelControl m_contactNameLabel;
	}
}
