namespace EvroTro.PCM.Controls
{
    partial class AudioPathControl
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_toolStrip = new System.Windows.Forms.ToolStrip();
            this.m_toolStripDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.m_menuPhone = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuPC = new System.Windows.Forms.ToolStripMenuItem();
            this.m_toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_toolStrip
            // 
            this.m_toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_toolStripDropDown});
            this.m_toolStrip.Location = new System.Drawing.Point(0, 0);
            this.m_toolStrip.Name = "m_toolStrip";
            this.m_toolStrip.Padding = new System.Windows.Forms.Padding(3, 0, 1, 0);
            this.m_toolStrip.Size = new System.Drawing.Size(125, 25);
            this.m_toolStrip.TabIndex = 0;
            // 
            // m_toolStripDropDown
            // 
            this.m_toolStripDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuPhone,
            this.m_menuPC});
            this.m_toolStripDropDown.Image = global::EvroTro.PCM.Controls.Properties.Resources.vmbar_phone;
            this.m_toolStripDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_toolStripDropDown.Name = "m_toolStripDropDown";
            this.m_toolStripDropDown.Size = new System.Drawing.Size(29, 22);
            this.m_toolStripDropDown.Text = "toolStripDropDownButton1";
            this.m_toolStripDropDown.MouseEnter += new System.EventHandler(this.DropDown_MouseEnter);
            this.m_toolStripDropDown.DropDownOpening += new System.EventHandler(this.DropDown_DropDownOpening);
            // 
            // m_menuPhone
            // 
            this.m_menuPhone.Image = global::EvroTro.PCM.Controls.Properties.Resources.vmbar_phone;
            this.m_menuPhone.Name = "m_menuPhone";
            this.m_menuPhone.Size = new System.Drawing.Size(113, 22);
            this.m_menuPhone.Text = "_Phone";
            this.m_menuPhone.Click += new System.EventHandler(this.MenuPhone_Click);
            // 
            // m_menuPC
            // 
            this.m_menuPC.Image = global::EvroTro.PCM.Controls.Properties.Resources.vmbar_pc;
            this.m_menuPC.Name = "m_menuPC";
            this.m_menuPC.Size = new System.Drawing.Size(113, 22);
            this.m_menuPC.Text = "_PC";
            this.m_menuPC.Click += new System.EventHandler(this.MenuPC_Click);
            // 
            // AudioPathControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_toolStrip);
            this.Name = "AudioPathControl";
            this.Size = new System.Drawing.Size(125, 26);
            this.m_toolStrip.ResumeLayout(false);
            this.m_toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip m_toolStrip;
        private System.Windows.Forms.ToolStripDropDownButton m_toolStripDropDown;
        private System.Windows.Forms.ToolStripMenuItem m_menuPhone;
        private System.Windows.Forms.ToolStripMenuItem m_menuPC;
    }
}
