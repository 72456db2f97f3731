/*
 * Continue/Cancel prompt for an import. The caller puts the main message in with SetText and then
 * reads DialogResult: OK for Continue, Cancel for Cancel. OnLoad localizes only the header, icon,
 * hint and buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvroTro.PCM.Controls.Properties;

namespace EvroTro.PCM.Controls
{
	public partial class ImportContactMessageBox : DevExpress.XtraEditors.XtraForm
	{
		public ImportContactMessageBox()
		{
			InitializeComponent();
		}

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			this.Text = LocalizableStrings.ImportMsgBoxMissingInfoHeader;

			m_wndIcon.Image = SystemIcons.Question.ToBitmap();
			m_wndSelectCancelLabelControl.Text = LocalizableStrings.ImportMsgBoxSelectCancel;
			m_wndContinueButton.Text = LocalizableStrings.Continue;
			m_wndCancelButton.Text = LocalizableStrings.Cancel;
		}

		/// <summary>
		/// OnLoad does not set this label, so text given before ShowDialog survives loading.
		/// </summary>
		public void SetText( string strText )
		{
			m_wndPromptLabelControl.Text = strText;
		}

		private void m_wndContinueButton_Click( object sender, EventArgs e )
		{
			DialogResult = DialogResult.OK;
			this.Close();
		}

		private void m_wndCancelButton_Click( object sender, EventArgs e )
		{
			DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}
}
