/*
 * Modal prompt that asks how to settle an imported contact whose name matches an existing one. The
 * constructor flag chooses, in OnLoad, between two sets of localized texts; in the no-info variant
 * the apply-to-all box is hidden. The caller sets the name with SetContactName, shows the form,
 * and after OK reads ImportChoice and ApplyToAll.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvroTro.PCM.Controls.Properties;

namespace EvroTro.PCM.Controls
{
	public partial class ImportConflictDialog : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// Read only in OnLoad, so it must be set through the constructor before the form loads.
		/// </summary>
		private bool m_bNoContactInfo = false;
		public ImportConflictDialog()
		{
			InitializeComponent();
		}

		public ImportConflictDialog( bool bNoContactInfo )
		{
			InitializeComponent();
			m_bNoContactInfo = bNoContactInfo;
		}

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			this.Text = LocalizableStrings.ImportConflictControlHeader;

			m_wndIcon.Image = SystemIcons.Question.ToBitmap();
			m_optionPromptLabel.Text = LocalizableStrings.ImportConflictOptionPrompt;
			m_wndOKButton.Text = LocalizableStrings.OK;
			if ( m_bNoContactInfo )
			{
				m_conflictNotifLabel.Text = LocalizableStrings.ImportConflictNotification + "\n" + LocalizableStrings.ImportConflictNoInfoNotification;
				m_wndRadioGroup.Properties.Items[0].Description = LocalizableStrings.ImportConflictKeepContactInfo;
				m_wndRadioGroup.Properties.Items[1].Description = LocalizableStrings.ImportConflictRemoveExistingContactOption;
				// Hidden, so ApplyToAll then reads a box the user cannot change.
				m_wndApplyCheckEdit.Hide();
			}
			else
			{
				m_conflictNotifLabel.Text = LocalizableStrings.ImportConflictNotification;
				m_wndRadioGroup.Properties.Items[0].Description = LocalizableStrings.ImportConflictKeepContactDiscardImport;
				m_wndRadioGroup.Properties.Items[1].Description = LocalizableStrings.ImportConflictReplaceContactOption;
				m_wndApplyCheckEdit.Text = LocalizableStrings.ImportConflictApplyAllOption;
			}
		}

		public void SetContactName( string strContactName )
		{
			// Replaces the designer placeholder text; OnLoad never touches this label, so a name
			// set before showing stays.
			m_contactNameLabel.Text = string.Format( LocalizableStrings.ImportConflictContactName, strContactName );
		}


		public enum ResolutionChoice { KeepExistingContact, ReplaceExistingContact };

		public ResolutionChoice ImportChoice
		{
			get
			{
				// Item 0 is KeepExistingContact in the designer list; any other index, including
				// -1 for no selection, gives ReplaceExistingContact.
				if ( m_wndRadioGroup.SelectedIndex == 0 )
				{
					return ResolutionChoice.KeepExistingContact;
				}

				return ResolutionChoice.ReplaceExistingContact;
			}
		}

		public bool ApplyToAll
		{
			get { return m_wndApplyCheckEdit.Checked; }
		}

		private void m_wndOKButton_Click( object sender, EventArgs e )
		{
			DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
