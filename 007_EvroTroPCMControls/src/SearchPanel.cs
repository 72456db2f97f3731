/*
 * A panel pairing a search icon with a SearchControl, passing Text, Prompt and key presses through
 * to the editor. When the editor's text changes, the panel tiles a gradient background if text is
 * present, or removes it when empty. It then raises its own TextChanged. Clicking the icon focuses
 * the editor, and on load the panel copies its parent's back colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EvroTro.PCM.Controls.Properties;

namespace EvroTro.PCM.Controls {
	public class SearchPanel : XtraUserControl {
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox m_wndPictureBox;
		private SearchControl m_wndSearchControl;

		public event EventHandler TextChanged;

		public override string Text {
			get { return m_wndSearchControl.Text; }
			set { m_wndSearchControl.Text = value; }
		}

		public string Prompt {
			get { return m_wndSearchControl.Prompt; }
			set { m_wndSearchControl.Prompt = value; }
		}

		public SearchPanel() {
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Needs a parent by load time; the copied colour lets the panel blend in while no
			// gradient is shown.
			BackColor = Parent.BackColor;
		}

		private void searchControl_TextChanged(object sender, EventArgs e) {
			if(string.IsNullOrEmpty(m_wndSearchControl.Text)) {
				BackgroundImage = null;
			} else {
				BackgroundImage = EvroTro.PCM.Controls.Properties.Resources.CallCellGradient;
				BackgroundImageLayout = ImageLayout.Tile;
			}
			// The sender passed on is the inner SearchControl, not the panel.
			if(TextChanged != null)
				TextChanged(sender, e);
		}

		public void FakeKeyPress(KeyPressEventArgs e) {
			m_wndSearchControl.FakeKeyPress(e);
		}

		private void m_wndPictureBox_Click(object sender, EventArgs e) {
			m_wndSearchControl.Select();
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_wndPictureBox = new System.Windows.Forms.PictureBox();
			this.m_wndSearchControl = new EvroTro.PCM.Controls.SearchControl();
			((System.ComponentModel.ISupportInitialize)(this.m_wndPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_wndSearchControl.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// m_wndPictureBox
			// 
			this.m_wndPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.m_wndPictureBox.Image = global::EvroTro.PCM.Controls.Properties.Resources.QuickDialerFind;
			this.m_wndPictureBox.Location = new System.Drawing.Point(3, 2);
			this.m_wndPictureBox.Name = "m_wndPictureBox";
			this.m_wndPictureBox.Size = new System.Drawing.Size(20, 20);
			this.m_wndPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.m_wndPictureBox.TabIndex = 0;
			this.m_wndPictureBox.TabStop = false;
			this.m_wndPictureBox.Click += new System.EventHandler(this.m_wndPictureBox_Click);
			// 
			// m_wndSearchControl
			// 
			this.m_wndSearchControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_wndSearchControl.Location = new System.Drawing.Point(29, 2);
			this.m_wndSearchControl.Name = "m_wndSearchControl";
			this.m_wndSearchControl.Prompt = "";
			this.m_wndSearchControl.Properties.Appearance.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.m_wndSearchControl.Properties.Appearance.Options.UseForeColor = true;
			this.m_wndSearchControl.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, true, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), "Clear Search"),
                                                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, true, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null),
                                                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, true, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null),
                                                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, true, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null)});
			this.m_wndSearchControl.Size = new System.Drawing.Size(176, 20);
			this.m_wndSearchControl.TabIndex = 1;
			this.m_wndSearchControl.TextChanged += new System.EventHandler(this.searchControl_TextChanged);
			// 
			// SearchPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_wndSearchControl);
			this.Controls.Add(this.m_wndPictureBox);
			this.Name = "SearchPanel";
			this.Size = new System.Drawing.Size(208, 25);
			((System.ComponentModel.ISupportInitialize)(this.m_wndPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_wndSearchControl.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
