/*
 * A ButtonEdit used as a search box whose first button clears the search. Text reports empty
 * whenever EditValue is null, and UpdateControl relies on that. When empty, it nulls EditValue,
 * greys the text and hides the first button; otherwise it uses normal text colour and shows that
 * button. UpdateControl runs after loading, on every edit value change and after a clear click.
 * Prompt is stored as NullText, which the editor shows while empty.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using EvroTro.PCM.Controls.Properties;

namespace EvroTro.PCM.Controls {
	public class SearchControl : ButtonEdit {
		private System.ComponentModel.IContainer components;

		public string Prompt {
			get { return Properties.NullText; }
			set { Properties.NullText = value; }
		}

		public SearchControl() {
			InitializeComponent();
		}

		protected override void OnLoaded() {
			base.OnLoaded();
			Properties.Buttons[0].ToolTip = LocalizableStrings.ClearSearch;
			UpdateControl();
		}

		protected override void OnClickButton(DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs buttonInfo) {
			base.OnClickButton(buttonInfo);
			switch (buttonInfo.Button.Kind) {
				// Any button of Combo kind clears the search, not only the first one.
				case ButtonPredefines.Combo:
					EditValue = null;
					UpdateControl();
					break;
			}
		}

		protected override void OnEditValueChanged() {
			base.OnEditValueChanged();
			UpdateControl();
		}

		protected override void OnKeyPress(KeyPressEventArgs e) {
			base.OnKeyPress(e);
			switch (e.KeyChar) {
				// Enter empties the text only after base key handling has run, so listeners still
				// see the key first.
				case '\r':
					Text = string.Empty;
					break;
				default:
					break;
			}
		}

		private void UpdateControl() {
			// Example: after a clear, EditValue is null, so Text returns empty and the first
			// button is hidden.
			if (string.IsNullOrEmpty(Text)) {
				this.EditValue = null;
				ForeColor = SystemColors.ControlDark;
				Properties.Buttons[0].Visible = false;
			} else {
				ForeColor = SystemColors.ControlText;
				Properties.Buttons[0].Visible = true;
			}
		}

		/// <summary>
		/// Selects the editor first so the forwarded key is handled as input to this control.
		/// </summary>
		public void FakeKeyPress(KeyPressEventArgs e) {
			Select();
			SendKey(null, e);
		}

		public override string Text {
			get {
				// Return string.Empty when there is no edit value,
				// that's why we're overriding
				if (this.EditValue != null)
					return base.Text;
				return string.Empty;
			}
			set { base.Text = value; }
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
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			((System.ComponentModel.ISupportInitialize)(this.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// Properties
			// 
			this.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
									new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			((System.ComponentModel.ISupportInitialize)(this.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
