namespace EvroTro.PCM.Controls
{
	partial class PromptRecorderForm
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
			this.m_wndAudioControl = new AudioControl();
			this.m_wndBnOK = new DevExpress.XtraEditors.SimpleButton();
			this.m_wndBnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.SuspendLayout();
			// 
			// m_wndAudioControl
			// 
			this.m_wndAudioControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_wndAudioControl.EnablePlayButton = false;
			this.m_wndAudioControl.EnableSlider = false;
			this.m_wndAudioControl.Location = new System.Drawing.Point(12, 12);
			this.m_wndAudioControl.Name = "m_wndAudioControl";
			this.m_wndAudioControl.ShowRecordButton = true;
			this.m_wndAudioControl.Size = new System.Drawing.Size(510, 32);
			this.m_wndAudioControl.TabIndex = 0;
			// 
			// m_wndBnOK
			// 
			this.m_wndBnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_wndBnOK.Location = new System.Drawing.Point(366, 50);
			this.m_wndBnOK.Name = "m_wndBnOK";
			this.m_wndBnOK.Size = new System.Drawing.Size(75, 23);
			this.m_wndBnOK.TabIndex = 1;
			this.m_wndBnOK.Text = "OK";
			this.m_wndBnOK.Click += new System.EventHandler(this.m_wndBnOK_Click);
			// 
			// m_wndBnCancel
			// 
			this.m_wndBnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_wndBnCancel.Location = new System.Drawing.Point(447, 50);
			this.m_wndBnCancel.Name = "m_wndBnCancel";
			this.m_wndBnCancel.Size = new System.Drawing.Size(75, 23);
			this.m_wndBnCancel.TabIndex = 2;
			this.m_wndBnCancel.Text = "Cancel";
			// 
			// PromptRecorderForm
			// 
			this.AcceptButton = this.m_wndBnOK;
			this.CancelButton = this.m_wndBnCancel;
			this.ClientSize = new System.Drawing.Size(534, 86);
			this.Controls.Add(this.m_wndBnCancel);
			this.Controls.Add(this.m_wndBnOK);
			this.Controls.Add(this.m_wndAudioControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "PromptRecorderForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Prompt Recorder";
			this.ResumeLayout(false);

		}

		#endregion

		private AudioControl m_wndAudioControl;
		private DevExpress.XtraEditors.SimpleButton m_wndBnOK;
		private DevExpress.XtraEditors.SimpleButton m_wndBnCancel;
	}
}
