namespace ScreenshotCaptureWithMouse.Forms
{
    partial class UpgradeDialogBox
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._labMessage = new System.Windows.Forms.Label();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnUpgrade = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _labMessage
            // 
            this._labMessage.Location = new System.Drawing.Point(7, 33);
            this._labMessage.Name = "_labMessage";
            this._labMessage.Size = new System.Drawing.Size(327, 52);
            this._labMessage.TabIndex = 0;
            this._labMessage.Text = "_An optional upgrade of the EvroTro Presenter is now available.";
            this._labMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(80, 97);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 1;
            this._btnCancel.Text = "_Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnUpgrade
            // 
            this._btnUpgrade.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this._btnUpgrade.Location = new System.Drawing.Point(185, 97);
            this._btnUpgrade.Name = "_btnUpgrade";
            this._btnUpgrade.Size = new System.Drawing.Size(75, 23);
            this._btnUpgrade.TabIndex = 2;
            this._btnUpgrade.Text = "_Upgrade";
            this._btnUpgrade.UseVisualStyleBackColor = true;
            // 
            // UpgradeDialogBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(341, 137);
            this.Controls.Add(this._btnUpgrade);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._labMessage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpgradeDialogBox";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "_Upgrade";
            this.Load += new System.EventHandler(this.UpgradeDialogBox_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _labMessage;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnUpgrade;
    }
}
