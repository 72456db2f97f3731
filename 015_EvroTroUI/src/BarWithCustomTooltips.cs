/*
 * Shows per-item tooltips on a DevExpress bar, with the text, owner drawing and refresh rate
 * supplied by event handlers. Mouse moves find the item link under the cursor, and a change of
 * link raises RetrieveTipString, whose answer sets the tip and may start the timer. Each tick asks
 * again and updates the text or repaints, while Popup and Draw forward to RetrieveTipSize and
 * DrawToolTip. Leaving the bar resets everything.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;

using EvroTro.Tracing;

namespace EvroTro.UI
{
	/// <summary>
	/// Custom bar class represents a customized bar with owner-drawed tooltips
	/// </summary>
	public class BarWithCustomTooltips : CustomBar
	{
        public event DrawToolTipEventHandler DrawToolTip;
		public event TipStringEventHandler RetrieveTipString;
		public event TipSizeEventHandler RetrieveTipSize;

		/// <summary>
		/// The link whose tip is showing; null means none, so the next move over any link queries
		/// the handlers afresh.
		/// </summary>
		private BarItemLink m_bliTooltip;

		/// <summary>
		/// The ToolTip's native window, kept so owner-drawn tips can be repainted; it is checked
		/// with IsWindow before use and fetched again when stale.
		/// </summary>
		protected IntPtr m_tooltipWindowHandle = IntPtr.Zero;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip m_wndToolTips;
		private System.Windows.Forms.Timer m_wndTimerTips;

		public BarWithCustomTooltips()
		{
			InitializeComponent();
		}

		public BarWithCustomTooltips(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}



		protected override void OnBarChanged()
		{
			// In design mode nothing here runs, including the base wiring, so no mouse handlers
			// are attached in the designer.
			if( !DesignMode )
			{
				if( m_cbcEvents != BarControl )
				{
					// The move handlers must leave the old control before base.OnBarChanged swaps
					// m_cbcEvents and join the new one after it, because both steps act on
					// whatever that field holds.
					if( m_cbcEvents != null )
					{
						m_cbcEvents.MouseMove -= new MouseEventHandler(m_cbcEvents_MouseMove);
						m_cbcEvents.MouseLeave -= new EventHandler(m_cbcEvents_MouseLeave);
					}
					m_wndToolTips.RemoveAll();
					m_wndToolTips.OwnerDraw = false; // cancel the owner drawing technique - just to be on the safe side! ;)
					
					base.OnBarChanged();

					if( m_cbcEvents != null )
					{
						m_cbcEvents.MouseMove += new MouseEventHandler(m_cbcEvents_MouseMove);
						m_cbcEvents.MouseLeave += new EventHandler(m_cbcEvents_MouseLeave);
						SafeSetToopTip(String.Empty);
					}
				}
				else
					base.OnBarChanged();
			}
		}

		private void m_cbcEvents_MouseLeave(object sender, EventArgs e)
		{
			try
			{
				m_wndTimerTips.Stop();
				SafeHideToolTip();
				m_tooltipWindowHandle = IntPtr.Zero;
				SafeSetToopTip(String.Empty);
				this.m_wndToolTips.OwnerDraw = false;  // cancel the owner drawing technique - just to be on the safe side! ;)
				m_bliTooltip = null;
			}
			catch( Exception ex )
			{
				ShoreTrace.TraceLn("m_cbcEvents_MouseLeave " +Text +" " +m_cbcEvents.IsHandleCreated);
				ShoreTrace.TraceLn("Caught: " +ex.Message +" " +ex.StackTrace);
				ShoreTrace.TraceLn("Existing string: " +m_wndToolTips.GetToolTip(m_cbcEvents));
				throw ex;
			}
		}

		private void m_cbcEvents_MouseMove(object sender, MouseEventArgs e)
		{
			// GetLinkByPoint takes screen coordinates, so the client-relative mouse point is
			// converted first.
			BarItemLink wndLink = (m_cbcEvents.GetLinkByPoint(m_cbcEvents.PointToScreen(e.Location)));
			if( wndLink != null )
			{
				// Handlers are queried only when the hovered link changes; moves within one item
				// do nothing, and later updates come from the timer.
				if( m_bliTooltip != wndLink )
				{
					m_bliTooltip = wndLink;

					TipStringEventArgs wndEventArgs = new TipStringEventArgs(m_bliTooltip);
					OnRetrieveTipString(wndEventArgs);

					SafeHideToolTip();
					m_wndToolTips.OwnerDraw = wndEventArgs.OwnerDraw;
					this.SafeSetToopTip(wndEventArgs.TipText);
					if( m_tooltipWindowHandle == IntPtr.Zero || !Win32.IsWindow(m_tooltipWindowHandle) )
						m_tooltipWindowHandle = UIUtilities.GetToolTipHandle(m_wndToolTips);
					
					// A positive interval, in milliseconds, keeps the tip live; zero or a negative
					// value stops refreshing for this item.
					if( wndEventArgs.UpdateInterval > 0 )
					{
						m_wndTimerTips.Interval = wndEventArgs.UpdateInterval;
						if( !m_wndTimerTips.Enabled )
							m_wndTimerTips.Start();
					}
					else
						m_wndTimerTips.Stop();
				}
			}
			else
			{
				if( m_bliTooltip != null )
				{
					m_bliTooltip = null;
					m_wndTimerTips.Stop();
					SafeHideToolTip();
					m_wndToolTips.OwnerDraw = false;
					SafeSetToopTip(String.Empty);
				}
			}
		}

		private void SafeHideToolTip()
		{
			try
			{
				m_wndToolTips.Hide(m_cbcEvents);
			}
			catch( ObjectDisposedException ex )
			{
				ShoreTrace.TraceLn("SafeHideToolTip:Caught ObjectDisposedException: " +ex.Message +" " +ex.StackTrace);
			}
		}

		private void SafeSetToopTip(string toolTipMsg)
		{
			try
			{
				m_wndToolTips.SetToolTip(m_cbcEvents, toolTipMsg);
			}
			catch( ObjectDisposedException ex )
			{
				ShoreTrace.TraceLn("SafeSetToopTip:Caught ObjectDisposedException: " +ex.Message +" " +ex.StackTrace);
			}
		}

		private void m_wndToolTips_Draw(object sender, DrawToolTipEventArgs e)
		{
			OnDrawTip(e);
		}

		private void m_wndToolTips_Popup(object sender, PopupEventArgs e)
		{
			if( m_wndToolTips.OwnerDraw )
			{
				// Owner-drawn tips take their size from RetrieveTipSize, which receives the
				// proposed size and no link; plain tips keep the default size.
				TipSizeEventArgs wndEventArgs = new TipSizeEventArgs(null, e.ToolTipSize);
				OnSizeTip(wndEventArgs);
				e.ToolTipSize = wndEventArgs.Size;
			}
		}

		protected virtual void OnDrawTip(DrawToolTipEventArgs e)
		{
			if (DrawToolTip != null)
			{
				DrawToolTip(this, e);
			}
		}

		protected virtual void OnSizeTip(TipSizeEventArgs e)
		{
			if (RetrieveTipSize != null)
			{
				RetrieveTipSize(this, e);
			}
		}

		protected virtual void OnRetrieveTipString(TipStringEventArgs e)
		{
			if (RetrieveTipString != null)
			{
				RetrieveTipString(this, e);
			}
		}

		private void m_wndTimerTips_Tick(object sender, EventArgs e)
		{
			int nInterval = 0;
			if( m_bliTooltip != null && m_cbcEvents != null )
			{
				TipStringEventArgs wndEventArgs = new TipStringEventArgs(m_bliTooltip);
				OnRetrieveTipString(wndEventArgs);
				// Only a changed answer causes work: plain tips get the new text, and owner-drawn
				// tips have their window invalidated so the Draw event paints again.
				if( m_wndToolTips.GetToolTip(m_cbcEvents) != wndEventArgs.TipText )
				{
					if( !wndEventArgs.OwnerDraw )
					{
						this.SafeSetToopTip(wndEventArgs.TipText);
					}
					else
					{
						if( m_tooltipWindowHandle != IntPtr.Zero && Win32.IsWindow(m_tooltipWindowHandle) )
							Win32.Invalidate(m_tooltipWindowHandle);
					}
				}
				// Each answer reschedules the next tick; an interval of zero, or having no link or
				// control, stops the timer.
				nInterval = wndEventArgs.UpdateInterval;
			}

			if( nInterval > 0 )
				m_wndTimerTips.Interval = nInterval;
			else
				m_wndTimerTips.Stop();
		}

		public int UsableWidth
		{
			get
			{
                if (m_cbcEvents != null)
                {
                    // For example, a client 200 pixels wide with 3-pixel left and right margins
                    // gives 200 - 6 - 8 = 186; with no control yet the width is 0.
                    return m_cbcEvents.ClientSize.Width - m_cbcEvents.Margin.Horizontal - 8;
                }
                else
                    return 0;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_wndToolTips = new System.Windows.Forms.ToolTip(this.components);
			this.m_wndTimerTips = new System.Windows.Forms.Timer(this.components);
			// 
			// m_wndToolTips
			// 
			this.m_wndToolTips.ShowAlways = true;
			this.m_wndToolTips.Popup += new System.Windows.Forms.PopupEventHandler(this.m_wndToolTips_Popup);
			this.m_wndToolTips.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.m_wndToolTips_Draw);
			// 
			// m_wndTimerTips
			// 
			this.m_wndTimerTips.Interval = 1000;
			this.m_wndTimerTips.Tick += new System.EventHandler(this.m_wndTimerTips_Tick);
		}
		#endregion
	}
}
