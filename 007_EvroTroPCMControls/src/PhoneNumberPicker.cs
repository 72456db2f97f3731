/*
 * A DevExpress text editor for entering a phone number by typing, pasting, dropping text or
 * picking from a quick-dialer match window, with QuickDialerLogic doing the matching. The control
 * keeps two pieces of state: m_cp, the contact point that was chosen, and m_pn, a parsed number
 * that the control owns and disposes. Code that writes Text itself sets m_bProcessingPhoneNumber
 * so that OnTextChanged keeps that state and does not treat the write as typing. SetPhoneNumber
 * shows a number and starts a contact lookup; its callback may replace the text with the contact's
 * display text and set m_cp. When focus leaves, text with no chosen contact is parsed again and
 * reformatted. PhoneNumberPickerLogic holds static helpers for display text and lookups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Utils;

using EvroTro.UI;
using EvroTro.PCM.Contacts;
using Interop=EvroTro.PCM.Interop;
using EvroTro.PCM.Utils;


namespace EvroTro.PCM.Controls
{
public class PhoneNumberPicker : TextEdit, IQuickDialer
{
	/////////////////////////////////////////////////////////////////////////////////
	#region Class methods and data

	static PhoneNumberPicker()
	{
		// Runs once for the type, before any instance exists, so the editor's repository item is
		// registered with DevExpress before the first picker is built.
		RepositoryItemPhoneNumberPicker.RegisterCustomEdit();
	}

	#endregion
	/////////////////////////////////////////////////////////////////////////////////

	private QuickDialerLogic m_qdLogic;
	/// <summary>
	/// Set only when the text came from a matched or chosen contact point; GetPhoneNumber then
	/// reads the number from this point's Address.
	/// </summary>
	IContactPoint m_cp;
	/// <summary>
	/// Owned by this control and disposed whenever it is replaced or cleared.
	/// </summary>
	Interop.PhoneNumbers.PhoneNumberObject m_pn;
	/// <summary>
	/// True only while code writes Text itself, so OnTextChanged keeps m_cp and m_pn and does not
	/// pass the text to the quick dialer.
	/// </summary>
	bool m_bProcessingPhoneNumber = false;
	/// <summary>
	/// While true, OnLostFocus only clears m_pn and neither parses nor reformats the text.
	/// </summary>
	bool m_bAddContactMode = false;
	string m_sTagForSkippingOutdatedRequests;

	#region Constructor, dispose, etc.

	public PhoneNumberPicker()
	{
		if (!DesignMode)
		{
			// Outside design mode, every member that checks m_qdLogic for null uses the real
			// logic; otherwise those members fall back to their default values.
			m_qdLogic = new QuickDialerLogic(this);
			m_qdLogic.ShowFunctionButtons = false;
			m_qdLogic.SelectSingleContacts = true;
			// A paste through the inner text box marks the next text change as user input for the
			// quick dialer.
			m_tbpa.Paste += new EventHandler(this.TextBoxPromptAdapter_Paste);

		}
		InitializeComponent();
	}

	public bool AllowNewContactOption
	{
		get
		{
			return m_qdLogic.AllowNewContactOption;
		}
		set
		{
			m_qdLogic.AllowNewContactOption = value;
		}
	}
		

	private void TextBoxPromptAdapter_Paste(object sender, EventArgs e)
	{
		if (m_qdLogic != null)
		{
			m_qdLogic.ProcessTextChange = true;
		}
	}

	/// <summary>
	/// Releases the quick-dialer logic, the owned parsed number and the subclassed window handle,
	/// and sets each field to null so a second call does nothing.
	/// </summary>
	protected virtual void DisposeHelper()
	{
		if (m_qdLogic != null)
		{
			m_qdLogic.Dispose();
			m_qdLogic = null;
		}
		if (m_pn != null)
		{
			m_pn.Dispose();
			m_pn = null;
		}
		if (m_tbpa != null)
		{
			m_tbpa.ReleaseHandle();
			m_tbpa.Paste -= new EventHandler(this.TextBoxPromptAdapter_Paste);
			m_tbpa = null;
		}
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		if (m_tbpa != null)
		{
			TextBoxMaskBox tb = null;
			// Takes the first TextBoxMaskBox child, the inner edit box, and attaches the prompt
			// adapter to its window so the prompt and paste hooks act on the box the user types
			// in. With no such child, nothing is attached.
			foreach (Control c in Controls)
			{
				tb = c as TextBoxMaskBox;
				if (tb != null)
				{
					break;
				}
			}
			if (tb != null && tb.Handle != IntPtr.Zero)
			{
				m_tbpa.AssignHandle(tb.Handle);
			}
		}
	}

	protected override void OnHandleDestroyed(EventArgs e)
	{
		if (m_tbpa != null)
		{
			// Detaches before the base class destroys the window, so the adapter never keeps a
			// handle that is gone.
			m_tbpa.ReleaseHandle();
		}
		base.OnHandleDestroyed(e);
	}

	#endregion
	/////////////////////////////////////////////////////////////////////////////////
	#region Textbox prompt handling

	EvroTro.UI.TextBoxPromptAdapter m_tbpa = new TextBoxPromptAdapter();

	public string QuickDialerPrompt
	{
		get
		{
			// After disposal the adapter is null, so the getter returns an empty string and the
			// setter does nothing.
			if (m_tbpa != null)
			{
				return m_tbpa.Prompt;
			}
			return string.Empty;
		}
		set
		{
			if (m_tbpa != null)
			{
				m_tbpa.Prompt = value;
			}
		}
	}

	#endregion
	/////////////////////////////////////////////////////////////////////////////////
	#region Phone number get/set methods

	public Interop.PhoneNumbers.PhoneNumberObject GetPhoneNumber()
	{
		// Sources are tried in a fixed order: the chosen contact point's address, then the stored
		// parsed number, then a fresh parse of the visible text. The stored m_pn is returned as is
		// and stays owned by the control.
		if (m_cp != null)
		{
			return Interop.PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(m_cp.Address);
		}
		else if (m_pn != null)
		{
			return m_pn;
		}
		return Interop.PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(Text);
	}

	public void SetPhoneNumber(Interop.PhoneNumbers.PhoneNumberObject value)
	{

		try
		{
			// Set before Text changes so the write is not seen as typing; the finally block clears
			// it even if formatting or the lookup throws.
			m_bProcessingPhoneNumber = true;
		    if (m_pn != null)
		    {
			    m_pn.Dispose();
			    m_pn = null;
		    }
    		
		    if (value != null)
		    {
    		    
			    Text = value.FormattedSimple;
			    m_pn = value;
			    m_cp = null;

			    // Searches contacts by the number's Basic form. Any match reaches
			    // OnInitContactSearchResult, which may swap the text for the contact's display
			    // text.
			    PhoneNumberPickerLogic.ContactPointFromPhoneNumber(value, m_qdLogic.QuickDialerFilter, false, new ContactSearch.OnSearchResultHandler(this.OnInitContactSearchResult));

		    }
		    else
		    {
			    Text = null;
		    }
		}
		finally
		{
			m_bProcessingPhoneNumber = false;
		}

	}

	#endregion
	/////////////////////////////////////////////////////////////////////////////////

	internal void OnInitContactSearchResult(List<ContactSearchResult> results)
	{
		// Search results may arrive on another thread, so the call is posted back to the UI thread
		// before it touches Text or the fields.
		if (InvokeRequired)
		{
			BeginInvoke(new ContactSearch.OnSearchResultHandler(this.OnInitContactSearchResult), new object[] { results });
			return;
		}

		// If the user typed after SetPhoneNumber, m_pn is null and the results are dropped.
		// Otherwise the first contact point whose Address equals m_pn.CanonicalOrExtension wins.
		if (m_pn != null)
		{
			if (results.Count > 0)
			{
				foreach (ContactSearchResult csr in results)
				{
					Dictionary<string, ContactItem> dic = csr.ContactsById;
					if (dic.Count > 0)
					{
						foreach (string id in dic.Keys)
						{
							ContactItem ci = dic[id];
							foreach (ContactPoint co in ci.ContactPoints)
							{
								if (co.Address == m_pn.CanonicalOrExtension)
								{
									try
									{
										m_bProcessingPhoneNumber = true;
										Text = PhoneNumberPickerLogic.DisplayTextFromContactPoint(co);
									}
									finally
									{
										m_bProcessingPhoneNumber = false;
									}
									m_cp = co;		// Keep track of this exact number
									return;			// Break out of the loops
								}
							}
						}
					}
				}
			}
		}
	}

	/////////////////////////////////////////////////////////////////////////////////
	// Events generated by the base class

	protected override void OnTextChanged(EventArgs e)
	{
		base.OnTextChanged (e);

		// A real user edit drops the chosen contact and the parsed number, then passes the new
		// text to the quick dialer for matching.
		if (!m_bProcessingPhoneNumber)
		{
			m_cp = null;
			if (m_pn != null)
			{
				m_pn.Dispose();
				m_pn = null;
			}
			if (m_qdLogic != null)
			{
				m_qdLogic.OnTextChanged(Text, null);
			}
		}
	}

	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus (e);

		// The match window stays open if the active window is this control; otherwise
		// QuickDialerLogic decides from the window that took activation. An invalid active window
		// closes it.
		bool bCloseMW = true;
		
		IntPtr hWndActive = Win32.ActiveWindow;
		if (Win32.IsWindow(hWndActive))
		{
			if (hWndActive == Handle)
			{
				bCloseMW = false;
			}
			else if (m_qdLogic != null)
			{
				bCloseMW = m_qdLogic.OnLostFocus(hWndActive);
			}
		}
		if (bCloseMW && m_qdLogic != null)
		{
			m_qdLogic.CloseMatchWindow();
		}

		// Text that did not come from a contact is parsed again; if it parses, it is shown in its
		// Displayable form. If it doesn't, m_pn stays null and the text is left as typed.
		if (m_cp == null)
		{
			if (m_pn != null)
			{
				m_pn.Dispose();
				m_pn = null;
			}		
			if (!m_bAddContactMode) // Only do all this stuff if we're not trying to add a new contact
			{
				m_pn = Interop.PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(Text);
				if (m_pn != null)
				{
					try
					{
						m_bProcessingPhoneNumber = true;
						Text = m_pn.Displayable;
					}
					finally
					{
						m_bProcessingPhoneNumber = false;
					}
				}
			}
		}
	}



	/////////////////////////////////////////////////////////////////////////////////
	#region QuickDialer IQuickDialer support

	// Events

	public event QuickDialerActionEventHandler QuickDialerActionEvent;

	public event QuickDialerContactActionEventHandler QuickDialerContactActionEvent;

	public event QuickDialerFilterEventHandler QuickDialerFilterEvent;

	public event QuickDialerNavigationEventHandler QuickDialerNavigationEvent;

	protected virtual void OnQuickDialerActionEvent(QuickDialerActionEventArgs e)
	{
		if (QuickDialerActionEvent != null)
		{
			QuickDialerActionEvent(this, e);
		}
	}

	protected virtual void OnQuickDialerContactActionEvent(QuickDialerContactActionEventArgs e)
	{
		if (QuickDialerContactActionEvent != null)
		{
			QuickDialerContactActionEvent(this, e);
		}
	}

	protected virtual void OnQuickDialerFilterEvent(QuickDialerFilterEventArgs e)
	{
		if (QuickDialerFilterEvent != null)
		{
			QuickDialerFilterEvent(this, e);
		}
	}

	protected virtual void OnQuickDialerNavigationEvent(QuickDialerNavigationEventArgs e)
	{
		if (QuickDialerNavigationEvent != null)
		{
			QuickDialerNavigationEvent(this, e);
		}
	}


	// Parent override

	protected override bool IsInputKey(Keys keyData)
	{
		// While the match window is showing, Enter, Tab and Escape reach OnKeyDown instead of
		// being used for dialog navigation.
		if (m_qdLogic != null && m_qdLogic.ShowingMatchWindow)
		{
			switch (keyData)
			{
				case Keys.Enter:
				case Keys.Tab:
				case Keys.Escape:
					return true;
			}
		}
		return base.IsInputKey(keyData);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);

		if (m_qdLogic != null)
		{
			// Up and Down put the selected item's text in the box under the guard flag, so it is
			// not taken as typing. KeyNavigating stays true until OnKeyUp. Escape marks the change
			// as user input and then clears the text through the normal OnTextChanged path.
			switch (e.KeyData)
			{
				case Keys.Down:
					try
					{
						m_bProcessingPhoneNumber = true;
						Text = m_qdLogic.AdvanceItemSelection(true);
						m_qdLogic.KeyNavigating = true;
					}
					finally
					{
						m_bProcessingPhoneNumber = false;
					}
					break;

				case Keys.Up:
					try
					{
						m_bProcessingPhoneNumber = true;
						Text = m_qdLogic.AdvanceItemSelection(false);
						m_qdLogic.KeyNavigating = true;
					}
					finally
					{
						m_bProcessingPhoneNumber = false;
					}
					break;

				case Keys.Right:
					m_qdLogic.AdvanceItemSubSelection(true);
					m_qdLogic.KeyNavigating = true;
					break;

				case Keys.Left:
					m_qdLogic.AdvanceItemSubSelection(false);
					m_qdLogic.KeyNavigating = true;
					break;

				case Keys.Tab:
				case Keys.Return:
					m_qdLogic.ExecuteCurrentSelection(Text);
					break;

				case Keys.Escape:
					m_qdLogic.ProcessTextChange = true;
					Text = null;
					break;

				case Keys.Delete:
					m_qdLogic.ProcessTextChange = true;
					break;
			}
		}
	}

	protected override void OnKeyUp(KeyEventArgs e)
	{
		base.OnKeyUp(e);

		if (m_qdLogic != null)
		{
			m_qdLogic.KeyNavigating = false;
		}
	}

	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		base.OnKeyPress(e);

		if (m_qdLogic != null)
		{
			// Each typed character marks the coming text change as user input for the quick
			// dialer.
			m_qdLogic.ProcessTextChange = true;
		}
	}

	// Drop target

	protected override void OnDragOver(DragEventArgs e)
	{
		if (e.Data.GetDataPresent(typeof(string)))
		{
			// Only string data is accepted, and only as a copy.
			e.Effect = e.AllowedEffect & DragDropEffects.Copy;
		}
		base.OnDragOver(e);
	}

	protected override void OnDragDrop(DragEventArgs e)
	{
		if (e.Data.GetDataPresent(typeof(string)))
		{
			string sDest = e.Data.GetData(typeof(string)).ToString();
			if (!string.IsNullOrEmpty(sDest))
			{
				// The dropped text is marked as user input, so OnTextChanged resets the state and
				// starts matching the way it does for typing.
				m_qdLogic.ProcessTextChange = true;
				Text = sDest;
			}
		}
		base.OnDragDrop(e);
	}

	#endregion
	/////////////////////////////////////////////////////////////////////////////////

	public override string EditorTypeName
	{
		get
		{
			return "PhoneNumberPicker";
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public new RepositoryItemPhoneNumberPicker Properties
	{
		get
		{
			return base.Properties as RepositoryItemPhoneNumberPicker;
		}
	}

	#region IQuickDialer impelmentation

	public bool KeyNavigating
	{
		get
		{
			return (m_qdLogic != null ? m_qdLogic.KeyNavigating : false);
		}
	}

	public Control Control { get { return this; } }	// gotta love that one :)

	public int DefaultMatchWindowHeight
	{
		get
		{
			if (m_qdLogic != null)
			{
				return m_qdLogic.DefaultMatchWindowHeight;
			}
			return 300;  //<-- this is the initial value for this property
		}
		set
		{
			if (m_qdLogic != null)
			{
				m_qdLogic.DefaultMatchWindowHeight = value;
			}
		}
	}

	public bool SelectSingleContacts
	{
		get
		{
			return (m_qdLogic != null ? m_qdLogic.SelectSingleContacts : false);
		}

		set
		{
			if (m_qdLogic != null)
			{
				m_qdLogic.SelectSingleContacts = value;
			}
		}
	}

	public IContactPoint ContactPoint { get { return m_cp; } }

	public bool UseMatchWindow
	{
		get
		{
			return (m_qdLogic != null ? m_qdLogic.UseMatchWindow : false);
		}

		set
		{
			if (m_qdLogic != null)
			{
				m_qdLogic.UseMatchWindow = value;
			}
		}
	}

	public QuickDialerFilter QuickDialerFilter
	{
		get
		{
			return (m_qdLogic != null ? m_qdLogic.QuickDialerFilter : QuickDialerFilter.None);
		}

		set
		{
			if (m_qdLogic != null)
			{
				m_qdLogic.QuickDialerFilter = value;
			}
		}
	}

	public IQuickDialerListUI ExternalMatchWindow
	{
		get
		{
			return (m_qdLogic != null ? m_qdLogic.ExternalMatchWindow : null);
		}
		set
		{
			if (m_qdLogic != null)
			{
				m_qdLogic.ExternalMatchWindow = value;
			}			
		}
	}

	/// <summary>
	/// Only stored and returned here.
	/// </summary>
	public string TagForSkippingOutdatedRequests
	{
		get
		{
			return m_sTagForSkippingOutdatedRequests;
		}
		set
		{
			m_sTagForSkippingOutdatedRequests = value;
		}
	}


	public Point MatchWndLocation
	{
		// The position comes from QuickDialerLogic's default placement for this control.
		get { return QuickDialerLogic.GetDefaultMatchWndLocation(this); }
	}


	public void FakeKeyPress(Char c)
	{
		if (m_qdLogic != null)
		{
			m_qdLogic.FakeKeyPress(this, c);
		}
	}

	public void Execute()
	{
		if (m_qdLogic != null)
		{
			m_qdLogic.ExecuteCurrentSelection(Text);
		}
	}


	// These methods get called by ExecuteCurrentSelection

	public void DoQuickDialerActionEvent(QuickDialerActionEventArgs e)
	{
		// Takes the event's contact point, shows its display text without it counting as typing,
		// and raises the event only after the flag is cleared, so handlers see the final Text and
		// ContactPoint.
		try
		{
			m_bProcessingPhoneNumber = true;
			if (m_pn != null)
			{
				m_pn.Dispose();
				m_pn = null;
			}
			m_cp = e.ContactPoint;
			Text = PhoneNumberPickerLogic.DisplayTextFromContactPoint(m_cp);
		}
		finally
		{
			m_bProcessingPhoneNumber = false;
		}

		OnQuickDialerActionEvent(e);
	}

	public void DoQuickDialerContactActionEvent(QuickDialerContactActionEventArgs e)
	{
		OnQuickDialerContactActionEvent(e);
	}

	public void DoQuickDialerFilterEvent(QuickDialerFilterEventArgs e)
	{
		OnQuickDialerFilterEvent(e);
	}

	public void DoQuickDialerNavigationEvent(QuickDialerNavigationEventArgs e)
	{
		OnQuickDialerNavigationEvent(e);
	}

	/// <summary>
	/// Left empty; nothing needs to happen here before the match window appears.
	/// </summary>
	public void BeforeShowMatchWindow()
	{
	}

	public void SetAddContactMode(bool bValue)
	{
		m_bAddContactMode = bValue;
	}



	#endregion
	/////////////////////////////////////////////////////////////////////////////////

	#region Component Designer generated code




	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			// Components are disposed first, then DisposeHelper releases the picker's own
			// resources.
			if (components != null) 
			{
				components.Dispose();
			}			
			DisposeHelper();
		}

		base.Dispose(disposing);
	}

	////////////////////////////////

	#region Component Designer generated code

	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.SuspendLayout();
		// 
		// PhoneNumberPicker
		// 
		this.AllowDrop = true;
		this.ResumeLayout(false);

	}
	#endregion

	#endregion

}

/// <summary>
/// Stateless helpers for building display text from contact points and starting number lookups.
/// </summary>
public static class PhoneNumberPickerLogic
{

	public static string DisplayTextFromContactPoint(IContactPoint cp)
	{
		// Builds "Name - formatted point". For example, name "Ann" gives "Ann - " followed by the
		// formatted point. An empty name gives just the formatted point, and a null point gives an
		// empty string.
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		if (cp != null)
		{
			sb.Append(cp.Name);
			if (sb.Length > 0)
			{
				sb.Append(" - ");
			}
			sb.Append(ContactSearch.FormatContactPoint(cp));
		}
		return sb.ToString();
	}

	public static string DisplayTextFromContactPoint(ContactItem ci, string sDN)
	{
		// Compares the two addresses after both are normalized by DestStringHelper. The loop does
		// not stop, so the last match wins; with no match the result is an empty string.
		string sRet = string.Empty;
		if (ci.ContactPoints != null)
		{
			foreach (IContactPoint cp in ci.ContactPoints)
			{
				if (DestStringHelper(cp.Address) == DestStringHelper(sDN))
				{
					sRet = DisplayTextFromContactPoint(cp);
				}
			}
		}
		return sRet;
	}

	/// <summary>
	/// If the parsed Formatted form differs from the input, it is returned; otherwise
	/// DirectorDisplayable is returned. Input that cannot be parsed comes back unchanged. The
	/// parsed object is disposed before returning.
	/// </summary>
	public static string DestStringHelper(string sDN)
	{
		string sRet = null;
		Interop.PhoneNumbers.PhoneNumberObject pn = Interop.PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(sDN);
		if (pn != null)
		{
			if (pn.Formatted != sDN)
			{
				sRet = pn.Formatted;
			}
			else
			{
				sRet = pn.DirectorDisplayable;
			}
			pn.Dispose();
		}
		else
		{
			sRet = sDN;
		}
		return sRet;
	}

	/// <summary>
	/// Always returns null; results arrive only through resultCallback. A null number starts no
	/// search, so the callback is never called.
	/// </summary>
	public static IContactPoint ContactPointFromPhoneNumber(Interop.PhoneNumbers.PhoneNumberObject pn, QuickDialerFilter eFilter, bool bSkipFax, ContactSearch.OnSearchResultHandler resultCallback)
	{
		if (pn != null)
		{
		    ContactSearch.Instance.LookupByNameUsingFilter(new string[] {pn.Basic }, eFilter, resultCallback, null);
	    }

		return null;
	}


}
}
