using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvroTro.UI
{
	public class PropertyForm : DevExpress.XtraEditors.XtraForm
	{
		#region Constructor and Set-up

		public PropertyForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion
	
		#region Override of Form events
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Load"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Set the text on the UI buttons
			m_wndBnApply.Text = Properties.LocalizableStrings.PropertyFormApply;
			m_wndBnCancel.Text = Properties.LocalizableStrings.PropertyFormCancel;
			m_wndBnOK.Text = Properties.LocalizableStrings.PropertyFormOK;			
			
		}

		/// <summary>
		/// Invoked before the component container is disposed in order
		/// to free up resources prior to actual object disposal.
		/// </summary>
		private void PreComponentDispose()
		{
			m_dictPages.Clear();
			m_pageCurrent = null;
		}

		#endregion

		#region Abstract methods w/ default implementations

		protected virtual bool InitializingPages { get { return false; } }

		private PropertyFormPage	m_pageCurrent = null;

		#endregion

		#region ChangesSaved events

		public event ChangesSavedEventHandler ChangesSaved;

		#endregion

		#region Overrides of Form

		/// <summary>
		/// Processes a command key.
		/// </summary>
		/// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"></see> values that represents the key to process.</param>
		/// <returns>
		/// true if the character was processed by the control; otherwise, false.
		/// </returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			bool bResult = base.ProcessDialogKey(keyData);
			switch (keyData)
			{
				case Keys.Tab | Keys.Control:
					SwitchToNextPage();
					break;
				case Keys.Tab | Keys.Shift | Keys.Control:
					SwitchToPrevPage();
					break;
			}
			return bResult;
		}

		#endregion

		#region Event Handlers

		private void m_wndBnOK_Click(object sender, EventArgs e)
		{
			// Save changes, but close only if everything went as planned
			if (SaveChanges())
			{
				this.DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void m_wndBnCancel_Click(object sender, EventArgs e)
		{
			// Close down without saving any changes
			this.DialogResult = DialogResult.Cancel;
			Close();
		}

		private void m_wndBnApply_Click(object sender, EventArgs e)
		{
			// Save but don't close the form, just disable ourselves when done
			if (SaveChanges())
			{
				m_wndBnApply.Enabled = false;
			}
		}

		#endregion

		#region Page and data management

		/// <summary>
		/// Gets the page currently shown.
		/// </summary>
		protected PropertyFormPage CurrentPage
		{
			get { return m_pageCurrent; }
		}

		virtual protected bool PostSavePageChanges()
		{
			return true;
		}
		
		virtual protected bool SaveChanges()
		{
			bool					bSavedSuccessfully = true;

			// Use the wait cursor while doing this (can be slow due to I/O)
			Cursor					cursorSave = Cursor;
			try
			{
				Cursor = Cursors.WaitCursor;

				// First check to see if all pages are happy with their current state
				foreach (PropertyFormPage page in m_dictPages.Values)
					if (!page.ValidateChanges())
						return false;

				// Everyone happy?  Go ahead and update everyone then...
				RequiredActions actions = RequiredActions.None;
				foreach (PropertyFormPage page in m_dictPages.Values)
					actions |= page.SaveChanges();

				// OK, make sure we do anything extra for this page, too
				bSavedSuccessfully = PostSavePageChanges();

				// Finally, notify the world that changes were made
				if (ChangesSaved != null)
					ChangesSaved(this, new ChangesSavedEventArgs(actions, bSavedSuccessfully));
			}
			finally
			{	// Restore the original cursor
				Cursor = cursorSave;
			}
			return bSavedSuccessfully;
		}

		/// <summary>
		/// Adds the specified page to the dialog.   Typically used after instantiating a
		/// PropertyFormPage derived object for the purpose of adding a new category of
		/// of properties in the dialog.
		/// </summary>
		/// <param name="p">The PropertyFormPage object to add to the collection</param>
		virtual public void AddPage(PropertyFormPage p)
		{
			// Add the page to the collection
			m_dictPages[p.Title] = p;

			// Add a notification in case the page becomes dirty
			p.PageDirtied += new EventHandler(PageDirtied);

			// Use the following to postpone the initialization of the page until after the
			// window has been created for that page.
			p.HandleCreated += new EventHandler(Page_HandleCreated);
			
			// Setup page docking style
			p.Dock = DockStyle.Fill;

			// Set the page's initial size to the group area's rectangle
			p.Bounds = m_wndGroupPages.ClientRectangle;

			// Add an item to the list box representing this page
			m_wndLBPages.Items.Add(p.Title);

			// Add the page as a child of the group control
			m_wndGroupPages.Controls.Add(p);

			// If this is our first set of pages, show the current page
			if (m_pageCurrent == null)
			{
				m_pageCurrent = p;
				m_pageCurrent.Visible = true;
			}
			else if (p != m_pageCurrent)
			{
				p.Visible = false;
			}
		}

		/// <summary>
		/// Occurs when the page's HandleCreated is called.
		/// At this point, we can initialize the values on the page, since we
		/// know the handle for the page exists.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void Page_HandleCreated(object sender, EventArgs e)
		{
			PropertyFormPage page = (sender as PropertyFormPage);
			if (page != null)
			{
				page.HandleCreated -= this.Page_HandleCreated;
				page.InitializeValues();
			}
		}

		/// <summary>
		/// Occurs when a page is dirtied and turns on the Apply button to inform the user.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Any additional arguments from event.</param>
		private void PageDirtied(object sender, EventArgs e)
		{
			m_wndBnApply.Enabled = true;
		}

		/// <summary>
		/// Switches to the selected page.
		/// Note that we actually bounce out to the page object to reference the selected
		/// page, assuming everything is synchronized correctly for use of the Items array.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void m_wndLBPages_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_wndLBPages.SelectedItem != null)
			{
				PropertyFormPage page;
				if (m_dictPages.TryGetValue(m_wndLBPages.SelectedItem, out page))
				{
					// Don't bother revalidating the page because we're basically 
					// just setting a new page focus and revalidating strange, especially
					// when the old page is hidden.
					SwitchToPage(page, true, false);
				}
			}
		}

		/// <summary>
		/// Switches to the next page.  If the last page was selected, switches to the first page.
		/// </summary>
		private void SwitchToNextPage()
		{
			int	index = m_wndLBPages.SelectedIndex + 1;
			if ((index < 0) || (index > m_wndLBPages.ItemCount - 1))
				index = 0;
			m_wndLBPages.SelectedIndex = index;
		}

		/// <summary>
		/// Switches to the previous page.  If the first page was selected, switches to the last page.
		/// </summary>
		private void SwitchToPrevPage()
		{
			int	index = m_wndLBPages.SelectedIndex - 1;
			if ((index < 0) || (index > m_wndLBPages.ItemCount - 1))
				index = m_wndLBPages.ItemCount - 1;
			m_wndLBPages.SelectedIndex = index;
		}

		/// <summary>
		/// Switches to the page.
		/// </summary>
		/// <param name="bValidateCurrentPage">If true, this will implicitly validate the page, and
		/// if it fails, it will return false and not switch to the page.</param>
		/// <returns></returns>
		public bool SwitchToPage(PropertyFormPage page, bool bValidateCurrentPage)
		{
			return SwitchToPage(page, bValidateCurrentPage, true);
		}

		/// <summary>
		/// Switches to the page.
		/// </summary>
		/// <param name="bValidateCurrentPage">If true, this will implicitly validate the page, and
		/// if it fails, it will return false and not switch to the page.</param>
		/// <param name="bSetSelection">Set to true to set the selection in the ListBox, false otherwise</param>
		/// <returns></returns>
		private bool SwitchToPage(PropertyFormPage page, bool bValidateCurrentPage, bool bSetSelection)
		{
			if (page != null)
			{
				foreach (object objTitle in m_dictPages.Keys)
				{
					PropertyFormPage pageEntry;
					if (m_dictPages.TryGetValue(objTitle, out pageEntry) && (pageEntry == page))
					{
						bool bVisible = false;
						bool bSuccess = true;

						if (bValidateCurrentPage && (m_pageCurrent != null))
						{
							if (m_pageCurrent == page)
							{
								bVisible = true;
								bSuccess = false;
							}
							else
							{
								bSuccess = m_pageCurrent.ValidateChanges();
								if (bSuccess == false)
								{
									// Bounce the page back to the current one
									foreach (object objTitleCurrent in m_dictPages.Keys)
									{
										PropertyFormPage pageEntryCurrent;
										if (m_dictPages.TryGetValue(objTitleCurrent, out pageEntryCurrent) &&
											(pageEntryCurrent == m_pageCurrent))
										{
											m_wndLBPages.SelectedItem = objTitleCurrent;
											break;
										}
									}
								}
							}
						}

						if (bSuccess)
						{
							// Play musical chairs with the hidden pages...
							if (m_pageCurrent != null)
								m_pageCurrent.Visible = false;
							page.BringToFront();
							m_pageCurrent = page;

							// if we're Initializing the pages, hold off setting the active page.
							if(!InitializingPages)
								m_pageCurrent.Visible = true;
							
							// Update the group box title to explain what we're working with
							m_wndGroupPages.Text = page.Text;

							if (bSetSelection)
								m_wndLBPages.SelectedItem = objTitle;

							bVisible = true;
						}

						return bVisible;
					}
				}
			}
			return false;
		}
		#endregion

		#region Protected properties

		/// <summary>
		/// Gets the pages.
		/// </summary>
		/// <value>The pages.</value>
		protected PropertyFormPage[] Pages
		{
			get { return new List<PropertyFormPage>(m_dictPages.Values).ToArray(); }
		}
		#endregion

		#region Data members

		/// <summary>
		/// Keeps track of what pages we currently know about.
		/// </summary>
		private Dictionary<object, PropertyFormPage>	m_dictPages = new Dictionary<object, PropertyFormPage>();

		#endregion

		#region Clean up any resources being used
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{	// Release the page references before the
				// component container disposes of them
				PreComponentDispose();

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_wndLBPages = new DevExpress.XtraEditors.ListBoxControl();
			this.m_wndGroupPages = new DevExpress.XtraEditors.GroupControl();
			this.m_wndBnApply = new DevExpress.XtraEditors.SimpleButton();
			this.m_wndBnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.m_wndBnOK = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)(this.m_wndLBPages)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_wndGroupPages)).BeginInit();
			this.SuspendLayout();
			// 
			// m_wndLBPages
			// 
			this.m_wndLBPages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.m_wndLBPages.Location = new System.Drawing.Point(12, 12);
			this.m_wndLBPages.Name = "m_wndLBPages";
			this.m_wndLBPages.Size = new System.Drawing.Size(135, 378);
			this.m_wndLBPages.TabIndex = 0;
			this.m_wndLBPages.SelectedIndexChanged += new System.EventHandler(this.m_wndLBPages_SelectedIndexChanged);
			// 
			// m_wndGroupPages
			// 
			this.m_wndGroupPages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_wndGroupPages.Location = new System.Drawing.Point(153, 12);
			this.m_wndGroupPages.Name = "m_wndGroupPages";
			this.m_wndGroupPages.Size = new System.Drawing.Size(328, 378);
			this.m_wndGroupPages.TabIndex = 1;
			this.m_wndGroupPages.Text = "Please wait...";
			// 
			// m_wndBnApply
			// 
			this.m_wndBnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_wndBnApply.Enabled = false;
			this.m_wndBnApply.Location = new System.Drawing.Point(406, 396);
			this.m_wndBnApply.Name = "m_wndBnApply";
			this.m_wndBnApply.Size = new System.Drawing.Size(75, 23);
			this.m_wndBnApply.TabIndex = 4;
			this.m_wndBnApply.Text = "&Apply";
			this.m_wndBnApply.Click += new System.EventHandler(this.m_wndBnApply_Click);
			// 
			// m_wndBnCancel
			// 
			this.m_wndBnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_wndBnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_wndBnCancel.Location = new System.Drawing.Point(325, 396);
			this.m_wndBnCancel.Name = "m_wndBnCancel";
			this.m_wndBnCancel.Size = new System.Drawing.Size(75, 23);
			this.m_wndBnCancel.TabIndex = 3;
			this.m_wndBnCancel.Text = "Cancel";
			this.m_wndBnCancel.Click += new System.EventHandler(this.m_wndBnCancel_Click);
			// 
			// m_wndBnOK
			// 
			this.m_wndBnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_wndBnOK.Location = new System.Drawing.Point(244, 396);
			this.m_wndBnOK.Name = "m_wndBnOK";
			this.m_wndBnOK.Size = new System.Drawing.Size(75, 23);
			this.m_wndBnOK.TabIndex = 2;
			this.m_wndBnOK.Text = "OK";
			this.m_wndBnOK.Click += new System.EventHandler(this.m_wndBnOK_Click);
			// 
			// PropertyForm
			// 
			this.AcceptButton = this.m_wndBnOK;
			this.CancelButton = this.m_wndBnCancel;
			this.ClientSize = new System.Drawing.Size(501, 428);
			this.Controls.Add(this.m_wndBnOK);
			this.Controls.Add(this.m_wndBnCancel);
			this.Controls.Add(this.m_wndBnApply);
			this.Controls.Add(this.m_wndGroupPages);
			this.Controls.Add(this.m_wndLBPages);
			this.Name = "PropertyForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "PropertyForm";
			((System.ComponentModel.ISupportInitialize)(this.m_wndLBPages)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_wndGroupPages)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Control variables
		protected DevExpress.XtraEditors.ListBoxControl	m_wndLBPages;
		protected DevExpress.XtraEditors.GroupControl	m_wndGroupPages;
		protected DevExpress.XtraEditors.SimpleButton	m_wndBnApply;
		protected DevExpress.XtraEditors.SimpleButton	m_wndBnCancel;
		protected DevExpress.XtraEditors.SimpleButton	m_wndBnOK;
		private System.ComponentModel.IContainer		components;
		#endregion
	}

	/// <summary>
	/// Handles the notification that the changes made on the form's pages were saved.
	/// </summary>
	public delegate void	ChangesSavedEventHandler(object sender, ChangesSavedEventArgs e);

	/// <summary>
	/// Provides the data for the ChangesSaved event: the actions required by the saved
	/// changes and whether saving succeeded.
	/// </summary>
	public class ChangesSavedEventArgs : EventArgs
	{
		public ChangesSavedEventArgs(RequiredActions eActions, bool bSavedSuccessfully)
		{
			m_eActions			= eActions;
			m_bSavedSuccessfully= bSavedSuccessfully;
		}
		
		public RequiredActions	ActionsRequired	{ get { return m_eActions; } }
		public bool				SavedSuccessfully { get { return m_bSavedSuccessfully; } }

		private RequiredActions	m_eActions;
		private bool			m_bSavedSuccessfully;
	}
}
