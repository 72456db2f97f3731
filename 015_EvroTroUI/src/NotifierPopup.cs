/*
 * Shows a borderless, always-on-top drop-down that can fade itself away. A 100 ms timer runs from
 * construction. After FadeToClose, each tick lowers the opacity by 0.05 while the cursor is
 * outside and raises it toward opaque while the cursor is over the popup. The popup closes when
 * the stored opacity drops below zero, and closing schedules its own disposal.
 */
using System;

using System.Windows.Forms;
using System.Drawing;


namespace EvroTro.UI
{
	public class NotifierPopup : ToolStripDropDown
	{
		private const int WS_EX_TOPMOST = 0x00000008;
		private const int WS_EX_TOOLWINDOW = 0x00000080;
		private const int WS_EX_APPWINDOW = 0x00040000;

		private double m_dOpacity;
		private bool m_bFadeOut = true;
		private bool m_bFaddingActivated = false;
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer m_timer;

		public NotifierPopup()
		{
			InitializeComponent();

			// If reading Opacity throws, the stored value starts at 0.0, and a fade-out then has
			// nothing to lower until hovering raises it.
			try
			{
				m_dOpacity = this.Opacity;
			}
			catch(Exception)
			{
				m_dOpacity = 0.0;
			}

			m_timer.Interval = 100;
			m_timer.Start();
		}

		protected override void OnOpened(EventArgs e)
		{
			// Under Mono's Windows Forms a drop-down that shows takes the keyboard (its internal KeyboardActive), and keeps
			// it after it is gone; as on Windows, this notifier, which is not activated, leaves it where it is.
			typeof(ToolStrip).GetProperty("KeyboardActive", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.SetValue(this, false);
			base.OnOpened(e);
		}

		protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
		{
			m_timer.Stop();
			base.OnClosed (e);

			// Disposal is deferred with BeginInvoke so it runs after the close handling in
			// progress has returned.
			if (!this.Disposing && !this.IsDisposed)
				this.BeginInvoke(new MethodInvoker(this.Dispose));
		}

		protected override CreateParams CreateParams
		{
			get 
			{
				// Adds the topmost and tool-window styles and clears the app-window style, which
				// keeps the popup off the taskbar.
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= WS_EX_TOPMOST;
				cp.ExStyle |= WS_EX_TOOLWINDOW; //removes the window from the taskbar

				cp.ExStyle &= ~WS_EX_APPWINDOW;

				return cp;
			}
		}

		protected override bool TopMost
		{
			get
			{
				return true;
			}
		}

		public double Opacity_
		{
			get { return m_dOpacity; }
			set
			{ 
				// The stored value is kept even when the control rejects it, so the fade steps and
				// the close test work on this unclamped number.
				m_dOpacity = value;

				try
				{
					this.Opacity = value;
				}
				catch(Exception)
				{
				}
			}
		}

		#region Public Methods
		public virtual void FadeToClose()
		{
			if (this.IsHandleCreated)
			{
                // A popup with no window handle yet ignores the request, so calling this before
                // showing has no effect.
                m_bFaddingActivated = true;
			}
		}
		#endregion

		#region Private Methods
		private void m_timer_Tick(object source, EventArgs e)
		{
			// Sets a flag to indicate whether the window should fade in or out
			m_bFadeOut = !HitTest();
			if (!m_bFaddingActivated) return;

			// Opens or closes the window to make it more transparent or opaque
			if (m_bFadeOut)
			{
				if (this.Opacity_ > 0)
				{
					this.Opacity_ -= 0.05;
					if (this.Opacity_ < 0)					
						Close();					
				}
			}
			else
			{
				if (this.Opacity_ < 1)                
					this.Opacity_ += 0.05;                
			}
		}

		/// <summary>Indicates whether the mouse cursor is currently over the window.</summary>
		/// <returns>Returns true if the mouse cursor is within the bounds of the window.</returns>
		private bool HitTest()
		{
			return this.ClientRectangle.Contains(PointToClient(Control.MousePosition));
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // m_timer
            // 
            this.m_timer.Tick += new System.EventHandler(this.m_timer_Tick);
            // 
            // Notifier
            // 
            this.AutoClose = false;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(0, 0);
            this.ResumeLayout(false);

        }
		#endregion
		#endregion
	}
}
