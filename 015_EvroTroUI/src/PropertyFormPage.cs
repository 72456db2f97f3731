using System;
using System.Windows.Forms;

namespace EvroTro.UI
{
	/// <summary>
	/// A page of a PropertyForm: one category of settings. The form lists the page under its
	/// Title and shows its Text above it; it asks the page to fill in its values once the page's
	/// window exists, to validate them and to save them. A page tells of an edit through
	/// OnPageDirtied, which turns on the form's Apply button.
	/// </summary>
	public class PropertyFormPage : UserControl
	{
		private string m_strTitle = String.Empty;

		/// <summary>
		/// Occurs when the user has changed a value on the page.
		/// </summary>
		public event EventHandler PageDirtied;

		/// <summary>
		/// The page's name in the form's list of pages.
		/// </summary>
		public string Title
		{
			get { return m_strTitle; }
			set { m_strTitle = value; }
		}

		/// <summary>
		/// Fills the page's controls from the stored settings.
		/// </summary>
		public virtual void InitializeValues()
		{
		}

		/// <summary>
		/// Returns false, after telling the user why, when a value on the page can't be saved.
		/// </summary>
		public virtual bool ValidateChanges()
		{
			return true;
		}

		/// <summary>
		/// Stores the page's values and returns what must happen before they take effect.
		/// </summary>
		public virtual RequiredActions SaveChanges()
		{
			return RequiredActions.None;
		}

		protected virtual void OnPageDirtied(EventArgs e)
		{
			if (PageDirtied != null)
				PageDirtied(this, e);
		}
	}
}
