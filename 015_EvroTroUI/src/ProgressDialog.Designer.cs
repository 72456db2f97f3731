using DevExpress.Utils;
namespace EvroTro.UI
{
    partial class ProgressDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.m_progressBarControl = new DevExpress.XtraEditors.ProgressBarControl();
            this.m_cancelButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBarControl.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_progressBarControl
            // 
            this.m_progressBarControl.Location = new System.Drawing.Point(12, 12);
            this.m_progressBarControl.Name = "m_progressBarControl";
            this.m_progressBarControl.Size = new System.Drawing.Size(261, 18);
            this.m_progressBarControl.TabIndex = 0;
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.m_cancelButton.Location = new System.Drawing.Point(101, 36);
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_cancelButton.TabIndex = 1;
            this.m_cancelButton.Text = "Close";
            this.m_cancelButton.Click += new System.EventHandler(this.m_cancelButton_Click);
            // 
            // ProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(285, 70);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_progressBarControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ProgressDialog";
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBarControl.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.ProgressBarControl m_progressBarControl;
        private DevExpress.XtraEditors.SimpleButton m_cancelButton;


    }
}
