/*
 * Adds a right-click context menu to a DevExpress bar: when the bar's control is replaced, the
 * click handler moves from the old control to the new one, and a right click shows the assigned
 * popup menu at the cursor.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using System.Windows.Forms;

namespace EvroTro.UI
{
	public class CustomBar: Bar
	{
		private PopupMenu m_popupContext;			// It displays when user right-clicks the Bar

		public PopupMenu PopupMenuContext
		{
			get
			{
				return m_popupContext;
			}
			set
			{
				m_popupContext = value;
			}
		}
		
		protected CustomBarControl m_cbcEvents;
		protected override void OnBarChanged()
		{
			base.OnBarChanged();
			// The old control is unhooked before the switch, so a replaced control can no longer
			// open the menu and handlers do not pile up.
			if( m_cbcEvents != BarControl )
			{
				if( m_cbcEvents != null )
					m_cbcEvents.MouseClick -= new MouseEventHandler(Control_MouseClick);
				m_cbcEvents = BarControl;
				if( m_cbcEvents != null )
					m_cbcEvents.MouseClick += new MouseEventHandler(Control_MouseClick);
			}
		}

		private void Control_MouseClick(object sender, MouseEventArgs e)
		{
			if( m_popupContext != null && e.Button == MouseButtons.Right )
			{
				// Show the context menu at the click position
				m_popupContext.ShowPopup(m_cbcEvents.PointToScreen(e.Location));
			}
		}

		public CustomBar()
		{
		}

		public PopupMenu PopupMenu
		{
			get
			{
				return this.m_popupContext;
			}
			set
			{
				this.m_popupContext = value;
			}
		}
	}
}
