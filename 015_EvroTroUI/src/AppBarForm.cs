/*
 * Turns a DevExpress form into a bar that docks to screen edges through an AppBarManager, and
 * draws its own caption, frame and caption buttons whenever the logo button is enabled. WndProc
 * handles the non-client messages in two passes, one before and one after the base call: it
 * extends the client area up over the title bar, swaps the paint regions, rewrites hit codes and
 * repaints. UpdateCaptionButtons rebuilds m_listCaptionButtons, and that list is shared by hit
 * testing, mouse tracking and drawing; each of these places buttons through
 * GetCustomCaptionButtonRect. Edge notifications from the manager pass through
 * OnProposedEdgeChanged and OnEdgeChanged, which rebuild the buttons and glass margins before
 * raising the form's own events. The logo button toggles a popup menu whose window is clipped
 * around the button. A timer clears the menu-open flag after the menu closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using EvroTro;
using EvroTro.Tracing;

namespace EvroTro.UI
{
    /// <summary>
    /// Summary description for AppBarForm.
    /// </summary>

	public class AppBarForm : DevExpress.XtraEditors.XtraForm, EvroTro.UI.IAppBar
	{

		#region Defined Events
		// MiniModeChange
		public event System.EventHandler MiniModeChange;

		// EdgeChanged (cf. overridable method OnEdgeChanged)
		public event EdgeChangedEventHandler EdgeChanged;

		// BeforeEdgeChanged  (cf. overridable method OnBeforeEdgeChanged)
		public event BeforeEdgeChangedEventHandler BeforeEdgeChanged;

		// ProposedEdgeChanged (cf. overridable method OnProposedEdgeChanged)
		public event BeforeEdgeChangedEventHandler ProposedEdgeChanged;
		#endregion

		#region Data Members
		// non-client area
		private bool m_bNCActivated = false;
		/// <summary>
		/// Custom caption buttons in right-to-left order. GetCustomCaptionButtonRect shifts each
		/// entry left once for every entry before it, so the first entry (Close) sits rightmost.
		/// </summary>
		private List<CustomCaptionButton> m_listCaptionButtons = new List<CustomCaptionButton>();
		/// <summary>
		/// Offset inside the logo button where the popup menu is anchored. ClipEvroTroButton
		/// negates it to find where the button lies relative to the popup's origin.
		/// </summary>
		private Point m_ptButtonOffset = new Point(2, 17);

		// appbar stuff
		private AppBarManager m_appBarMgr = new AppBarManager();

		// EvroTro Specific
		private EvroTroButton m_wndEvrotroButton;
		/// <summary>
		/// Gates nearly all custom caption painting, message interception and glass extension. Its
		/// setter rebuilds buttons and glass, then nudges the size to force a frame recalculation.
		/// </summary>
		private bool m_bEvroTroButtonEnabled = false;
		/// <summary>
		/// True while the logo menu is shown from the button. OnEvroTroButtonMouseDown toggles on
		/// it. It is cleared by a second press or by the timer tick that follows CloseUp.
		/// </summary>
		private bool m_bLogoMenuOpen = false;
		private bool m_bMiniMode = false;
		private PopupMenu m_popupMenu = null;
		/// <summary>
		/// Caption-box settings captured on entering mini mode and written back on leaving it,
		/// because mini mode forces both boxes off.
		/// </summary>
		private bool m_bMaximizeBoxNormal;
		private bool m_bMinimizeBoxNormal;
		private Timer m_timerMenuClosed;
		private ToolTipControllerEx m_toolTipController;
		/// <summary>
		/// Records MiniMode at the moment the bar moves from Float to a docked edge; set in
		/// OnBeforeEdgeChanged.
		/// </summary>
		private bool m_bWasMiniMode = false;
		/// <summary>
		/// Set when mini mode is entered from a maximized window. Leaving mini mode re-maximizes
		/// once and then clears it.
		/// </summary>
		private bool m_bMaximizeOnNormal = false;
		/// <summary>
		/// Static, so every instance shares one tooltip. GenerateSuperTip builds it on its first
		/// call and returns it unchanged afterwards.
		/// </summary>
		private static SuperToolTip m_SuperToolTip = null;

		/// <summary>
		/// Size limits reported through the IAppBar members. The maximum height is computed once
		/// per instance, e.g. a 1080-pixel primary screen gives 360.
		/// </summary>
		private int m_nMinHeightDockedTopBottom = 100;
		private int m_nMaxHeightDockedTopBottom = Screen.PrimaryScreen.Bounds.Height / 3;
		private int m_nMinWidthDockedLeftRight = 100;
		private int m_nMaxWidthDockedLeftRight = Screen.PrimaryScreen.Bounds.Width;

		/// <summary>
		/// Caption height seen by the last OnNonClientAreaCalcSize. A different value schedules one
		/// deferred relayout and replaces the cache.
		/// </summary>
		private int m_nCachedCaptionHeight = 0;
		/// <summary>
		/// Window state recorded at every custom WM_NCCALCSIZE. SetBoundsCore compares it with the
		/// current state to detect a restore.
		/// </summary>
		private FormWindowState m_eLastWindowState = FormWindowState.Normal;
		/// <summary>
		/// Defaults to 180 until the logo menu first pops up; EvroTroButtonMenu_Popup then stores
		/// the popup's width here.
		/// </summary>
		private int m_EvroTroButtonWidth = 180;
		/// <summary>
		/// Starts true and is set again on every theme or DWM change. The next WM_SETCURSOR
		/// repaints the logo button once and then clears it.
		/// </summary>
		private bool m_bNoSetCursorSinceThemeChange = true;

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructor, Destructor, InitializeComponent

		/// <summary>
		/// Double buffering is enabled only while DWM composition is off, and OnThemeOrDWMChange
		/// repeats that choice when composition toggles. The manager's three edge events are hooked
		/// here and unhooked in OnClosing.
		/// </summary>
		public AppBarForm()
		{
			InitializeComponent();
			// Keeps a shown tooltip up until it is explicitly hidden, e.g. by the click handler
			// that ShowEvroTroButtonTip attaches.
			m_toolTipController.AutoPopDelay = Int32.MaxValue;
			SetStyle(ControlStyles.ResizeRedraw, true);
			this.DoubleBuffered = !Win32.IsDWMCompositionEnabled;
			UpdateStyles();

			m_appBarMgr.EdgeChanged += new EdgeChangedEventHandler(AppBarMgr_EdgeChanged);
			m_appBarMgr.BeforeEdgeChanged += new BeforeEdgeChangedEventHandler(AppBarMgr_BeforeEdgeChanged);
			m_appBarMgr.ProposedEdgeChanged += new BeforeEdgeChangedEventHandler(AppBarMgr_ProposedEdgeChanged);
		}

		/// <summary>
		/// Width of the most recently shown logo popup menu, or 180 before any popup has opened.
		/// </summary>
		public int EvroTroButtonWidth
		{
			get
			{
				return m_EvroTroButtonWidth;
			}
		}

		/// <summary>
		/// Disposes the designer container, which owns the timer and tooltip controller created in
		/// InitializeComponent.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the timer with a 250 ms interval, the tooltip controller and the logo button.
		/// The button starts hidden; UpdateGlassDimensions shows it when the logo feature is
		/// enabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_timerMenuClosed = new System.Windows.Forms.Timer(this.components);
			this.m_toolTipController = new ToolTipControllerEx(this.components);
			this.m_wndEvrotroButton = new EvroTroButton();
			this.SuspendLayout();
			// 
			// m_timerMenuClosed
			// 
			this.m_timerMenuClosed.Interval = 250;
			this.m_timerMenuClosed.Tick += new System.EventHandler(this.m_timerMenuClosed_Tick);
			// 
			// m_toolTipController
			// 
			this.m_toolTipController.InitialDelay = 1500;
			this.m_toolTipController.Rounded = true;
			this.m_toolTipController.RoundRadius = 12;
			this.m_toolTipController.ShowBeak = true;
			this.m_toolTipController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
			// 
			// m_wndEvrotroButton
			// 
			this.m_wndEvrotroButton.Location = new System.Drawing.Point(0, 10);
			this.m_wndEvrotroButton.Name = "m_wndEvrotroButton";
			this.m_wndEvrotroButton.Pressed = false;
			this.m_wndEvrotroButton.Size = new System.Drawing.Size(36, 36);
			this.m_toolTipController.SetSuperTip(this.m_wndEvrotroButton, null);
			this.m_wndEvrotroButton.TabIndex = 1;
			this.m_wndEvrotroButton.Visible = false;
			this.m_wndEvrotroButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_wndEvrotroButton_MouseDown);
			this.m_wndEvrotroButton.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.m_wndEvrotroButton_MouseDoubleClick);
			// 
			// AppBarForm
			// 
			this.Appearance.BackColor = System.Drawing.Color.Black;
			this.Appearance.Options.UseBackColor = true;
			this.ClientSize = new System.Drawing.Size(284, 264);
			this.Controls.Add(this.m_wndEvrotroButton);
			this.Name = "AppBarForm";
			this.m_toolTipController.SetSuperTip(this, null);
			this.Text = "EvroTroButtonForm";
			this.ResumeLayout(false);
		}
		#endregion


		#region EvroTro Specific

		#region Tooltips

		/// <summary>
		/// Helper method to create a tooltip parametrically
		/// </summary>
		/// <param name="sTitle">Text tooltip title.  if set to NULL no title will be shown</param>
		/// <param name="sText">Text tooltip body.</param>
		/// <param name="sFooter">Text tooltip footer. if set to NULL no footer will be shown</param>
		/// <param name="img">Image tooltip body.</param>
		/// <param name="imgFooter">Image tooltip footer.</param>
		/// <returns></returns>
		private static SuperToolTip GenerateSuperTip(string sTitle, string sText,
			string sFooter, Image img, Image imgFooter)
		{

			// Once the static tooltip exists, later calls from any instance return it as is, and
			// their arguments have no effect.
			if (m_SuperToolTip != null)
				return m_SuperToolTip;

			// The tooltip is cached before its items are added, so the cache always holds the
			// first fully built instance.
			SuperToolTip tooltip = new SuperToolTip();
			m_SuperToolTip = tooltip;

			//
			// Title
			//
			if (!String.IsNullOrEmpty(sTitle))
			{
				ToolTipTitleItem title = new ToolTipTitleItem();
				title.Text = sTitle;
				tooltip.Items.Add(title);
			}

			//
			// Body
			//
			if (!String.IsNullOrEmpty(sText))
			{
				ToolTipItem body = new ToolTipItem();
				if (img != null)
				{
					body.Appearance.Options.UseImage = true;
					body.Image = img;
				}
				// A 6-pixel indent is applied to the body whether or not an image is given.
				body.LeftIndent = 6;
				body.Text = sText;
				tooltip.Items.Add(body);
			}

			//
			// Footer
			//
			if (!String.IsNullOrEmpty(sFooter))
			{
				ToolTipTitleItem footer = new ToolTipTitleItem();
				if (imgFooter != null)
				{
					footer.Appearance.Options.UseImage = true;
					footer.Image = imgFooter;
				}
				footer.LeftIndent = 6;
				footer.Text = sFooter;
				// A separator is inserted only together with a footer. For example, a title and a
				// body with a null footer give exactly two items.
				tooltip.Items.Add(new ToolTipSeparatorItem());
				tooltip.Items.Add(footer);
			}

			return tooltip;
		}
        
		/// <summary>
		/// Called to set the Tooltip displayed when mouse is over the EvroTro button.  Though
		/// we have to hand-craft this tooltip control because of the broken WS_EX_TOPMOST
		/// functionality in DevExpress, we'll use this method to store the tooltip.
		/// </summary>
		/// <param name="sTitle"></param>
		/// <param name="sText"></param>
		/// <param name="sFooter"></param>
		/// <param name="img"></param>
		/// <param name="imgFooter"></param>
		protected void SetEvroTroButtonTip(string sTitle, string sText, 
			string sFooter, Image img, Image imgFooter)
		{
			// Stores the tooltip as the button's hover tip. Activation, menu close-up and hover
			// later re-attach the cached m_SuperToolTip, or null.
			m_toolTipController.SetSuperTip(m_wndEvrotroButton, GenerateSuperTip(sTitle, sText, sFooter, img, imgFooter));
		}

		/// <summary>
		/// Displays a custom EvroTro tooltip.
		/// </summary>
		/// <param name="sTitle"></param>
		/// <param name="sText"></param>
		/// <param name="sFooter"></param>
		/// <param name="img"></param>
		/// <param name="imgFooter"></param>
		protected void ShowEvroTroButtonTip(string sTitle, string sText,
			string sFooter, Image img, Image imgFooter)
		{
            // Shows the tip only when the button has a window handle and is visible; otherwise the
            // call does nothing.
            if (m_wndEvrotroButton != null && m_wndEvrotroButton.IsHandleCreated && m_wndEvrotroButton.Visible)
            {
                ToolTipControllerShowEventArgs args = new ToolTipControllerShowEventArgs();
                args.SuperTip = GenerateSuperTip(sTitle, sText, sFooter, img, imgFooter);
                args.ToolTipType = ToolTipType.SuperTip;
                args.ToolTipLocation = ToolTipLocation.BottomCenter;
                // Each show subscribes the click handler, and that handler unsubscribes itself, so
                // a click on the tip removes one subscription and hides the hint.
                m_toolTipController.MouseClick += new MouseEventHandler(m_toolTipController_MouseClick);
                // The anchor is half the button's width across and the button's bottom edge, in
                // form client coordinates mapped to the screen. For a 36-pixel button at x 0, that
                // is (18, Bottom).
                m_toolTipController.ShowHint(args, PointToScreen(new Point((m_wndEvrotroButton.Right - m_wndEvrotroButton.Left) / 2, m_wndEvrotroButton.Bottom)));
            }
		}

		void m_toolTipController_MouseClick(object sender, MouseEventArgs e)
		{
			// Re-posts itself to the form's UI thread when raised on another thread, so the
			// unsubscribe and HideHint run on the thread that owns the controller.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseEventHandler(m_toolTipController_MouseClick), new object[] { sender, e });
				return;
			}
			m_toolTipController.MouseClick -= new MouseEventHandler(m_toolTipController_MouseClick);
			m_toolTipController.HideHint();
		}
		#endregion

		/// <summary>
		/// In the caption-on-left layout, WS_CAPTION is stripped from the window style, so the
		/// system draws no title bar. The value is read on handle creation and by UpdateStyles.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				if (CaptionOnLeft)
				{
					cp.Style &= ~0x00C00000; // WS_CAPTION
				}

				return cp;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!DesignMode)
			{
				// Without visual styles the logo button sits at y 5 instead of 10, the same
				// positions UpdateGlassDimensions uses.
				if (!Application.RenderWithVisualStyles)
				{
					m_wndEvrotroButton.Location = new System.Drawing.Point(0, 5);
				}

				m_wndEvrotroButton.BackColor = Color.Transparent;
                
                // Builds the button list only once the form is loaded and outside the designer,
                // because UpdateCaptionButtons depends on the window state and the docking edge.
                UpdateCaptionButtons();
			}
		}

		private void m_wndEvrotroButton_MouseHover(object sender, System.EventArgs e)
		{
			// Hides the hover tip while the logo menu is open, and restores the shared tip
			// otherwise.
			if (m_bLogoMenuOpen == true)
				m_toolTipController.SetSuperTip(m_wndEvrotroButton, null);
			else
				m_toolTipController.SetSuperTip(m_wndEvrotroButton, m_SuperToolTip);			
		}
		#region "Handle Minimizing/Maximizing"

		/// <summary>
		/// Informs the form that it is being asked to change its edge connection to the specified edge.
		/// The form can respond by "fixing" the proposed edge, causing the edge to not change at all
		/// or to snap to another edge.  The form can do some other stuff too.  BOY CAN IT DO SOME OTHER
		/// STUFF.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AppBarMgr_ProposedEdgeChanged(object sender, BeforeEdgeChangedEventArgs e)
		{
			OnProposedEdgeChanged(e);
		}

		/// <summary>
		/// The buttons and glass are rebuilt before subscribers see the proposal, and only when the
		/// edge actually differs. An equal proposal just raises the event.
		/// </summary>
		protected virtual void OnProposedEdgeChanged(BeforeEdgeChangedEventArgs e)
		{
			if (e.NewEdge != e.OldEdge)
			{
				UpdateCaptionButtons();
				UpdateGlassDimensions();
			}

			if (ProposedEdgeChanged != null)
				ProposedEdgeChanged(this, e);
		}

		/// <summary>
		/// Returns the button rectangle in the coordinates of Win32.GetClientRectangle, anchored to
		/// its right edge. It returns Rectangle.Empty when neither branch applies, e.g. when DWM
		/// composition is on and the caption is not on the left.
		/// </summary>
		private Rectangle GetCustomCaptionButtonRect(CustomCaptionButton ccb)
		{
			// cf. WM_NCCALCSIZE
			Rectangle rc = Rectangle.Empty;
			Rectangle rcClient = Win32.GetClientRectangle(Handle);

			// In the caption-on-left layout every entry gets the same top-right rectangle;
			// UpdateCaptionButtons adds only Close in that layout.
			if (CaptionOnLeft)
			{
				Size sizeBtn = SystemInformation.ToolWindowCaptionButtonSize;
				Point ptBtn = Point.Empty;

				if (Application.RenderWithVisualStyles)
				{
					sizeBtn.Height -= 4;
					sizeBtn.Width -= 4;
					ptBtn = new Point(rcClient.Right - sizeBtn.Width, rcClient.Top);
				}
				else
				{
					ptBtn = new Point(rcClient.Right - sizeBtn.Width - 2, rcClient.Top + 2);
				}

				rc = new Rectangle(ptBtn, sizeBtn);
			}
			else if (!Win32.IsDWMCompositionEnabled && m_bEvroTroButtonEnabled)
			{
				Size sizeBtn;

				switch (FormBorderStyle)
				{
				case FormBorderStyle.FixedToolWindow:
				case FormBorderStyle.SizableToolWindow:
					sizeBtn = SystemInformation.ToolWindowCaptionButtonSize;
					break;
				default:
					sizeBtn = SystemInformation.CaptionButtonSize;
					break;
				}

				// With visual styles the system button size shrinks by 4 in each dimension. For
				// example, an 18-pixel-wide button becomes 14 wide and is placed at Right-16,
				// below the resize border.
				if (Application.RenderWithVisualStyles)
				{
					sizeBtn.Height -= 4;
					sizeBtn.Width -= 4;
                    
					// XP and above will _not_ allow the frame to allow caption 
					// buttons on squared windows so we must resize to make them square
					// to make this consistent we will have XP and below do the same
					if (Environment.OSVersion.Platform == PlatformID.Win32NT && 
						Environment.OSVersion.Version.Major < 6)
						sizeBtn.Width = sizeBtn.Height;
                    
					rc = new Rectangle(
						new Point(rcClient.Right - sizeBtn.Width - 2, 
						rcClient.Top + SystemInformation.VerticalResizeBorderThickness + 2),
						sizeBtn);
				}
				else
				{
					// Classic drawing: 18×18 becomes 16×14. Close lands at Right-18, Maximize at
					// Right-36 (the first shift includes the 2-pixel gap) and Minimize at
					// Right-52.
					sizeBtn.Width -= 2;
					sizeBtn.Height -= 4;

					rc = new Rectangle(
						new Point(rcClient.Right - sizeBtn.Width - 2, rcClient.Top + 2),
						sizeBtn);
				}
                
				bool bFirst = true;

				// Walks the list until it reaches an entry of the same type, shifting left once
				// per preceding entry. Matching is by type, so the first entry of that type wins.
				foreach (CustomCaptionButton ccbInner in m_listCaptionButtons)
				{
					if (ccbInner.CaptionButton == ccb.CaptionButton)
						break;
                    
					if (Application.RenderWithVisualStyles)
					{
						rc.X -= sizeBtn.Width + 2;
					}
					else
					{
						if (bFirst)
						{
							rc.X -= sizeBtn.Width + 2;
							bFirst = false;
						}
						else
						{
							rc.X -= sizeBtn.Width;
						}
					}
				}
			}

			return rc;
		}

		/// <summary>
		/// Clearing first means design mode, or DWM composition without the caption-on-left layout,
		/// leaves the list empty, so nothing is drawn or hit-tested. Maximize/Restore and Minimize
		/// are both added if either box is on; UpdateCaptionButtonStates later disables whichever
		/// box is off.
		/// </summary>
		protected void UpdateCaptionButtons()
		{
			m_listCaptionButtons.Clear();
            
			if (!DesignMode)
			{
				if (CaptionOnLeft)
				{
					// The caption-on-left layout gets a Close button even when the logo feature is
					// disabled.
					m_listCaptionButtons.Add(new CustomCaptionButton(
						CustomCaptionButton.CustomCaptionButtonType.Close));
				}
				else if (!Win32.IsDWMCompositionEnabled && m_bEvroTroButtonEnabled)
				{
					m_listCaptionButtons.Add(new CustomCaptionButton(
						CustomCaptionButton.CustomCaptionButtonType.Close));

					if (MaximizeBox || MinimizeBox)
					{
						// Restore replaces Maximize while maximized. WM_SYSCOMMAND rebuilds the
						// list after each min, max or restore so the choice stays current.
						if (WindowState == FormWindowState.Maximized)
							m_listCaptionButtons.Add(new CustomCaptionButton(
								CustomCaptionButton.CustomCaptionButtonType.Restore));
						else
							m_listCaptionButtons.Add(new CustomCaptionButton(
								CustomCaptionButton.CustomCaptionButtonType.Maximize));

						m_listCaptionButtons.Add(new CustomCaptionButton(
							CustomCaptionButton.CustomCaptionButtonType.Minimize));
					}
				}
			}
		}

		/// <summary>
		/// Driven by WM_NCACTIVATE. An active window enables each button according to its box
		/// setting, Close always; an inactive window disables every button.
		/// </summary>
		private void UpdateCaptionButtonStates(bool bActive)
		{
			if (bActive)
			{
				foreach (CustomCaptionButton ccb in m_listCaptionButtons)
				{
					switch (ccb.CaptionButton)
					{
					case CustomCaptionButton.CustomCaptionButtonType.Maximize:
					case CustomCaptionButton.CustomCaptionButtonType.Restore:
						if (MaximizeBox)
							ccb.State = CustomCaptionButton.CustomCaptionButtonState.Normal;
						else
							ccb.State = CustomCaptionButton.CustomCaptionButtonState.Disabled;
						break;
					case CustomCaptionButton.CustomCaptionButtonType.Minimize:
						if (MinimizeBox)
							ccb.State = CustomCaptionButton.CustomCaptionButtonState.Normal;
						else
							ccb.State = CustomCaptionButton.CustomCaptionButtonState.Disabled;
						break;
					default:
						ccb.State = CustomCaptionButton.CustomCaptionButtonState.Normal;
						break;
					}
				}
			}
			else
			{
				foreach (CustomCaptionButton ccb in m_listCaptionButtons)
				{
					ccb.State = CustomCaptionButton.CustomCaptionButtonState.Disabled;
				}
			}
		}
		#endregion
		#region Drawing

		/// <summary>
		/// The caption and buttons are painted after the base paint, so they sit on top of the
		/// form's background.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawCaption(e.Graphics);
		}

		/// <summary>
		/// Paints the frame through a window DC, whose origin is the window's top-left corner, so
		/// the borders can be drawn outside the client area. The Graphics is disposed before
		/// ReleaseDC because Graphics.FromHdc does not release the DC itself.
		/// </summary>
		private void DrawFrameUsingVisualStyles()
		{
			IntPtr hDC = Win32.GetDCEx(Handle, IntPtr.Zero,
				(uint)(Win32.DeviceContextValues.DCX_WINDOW | 
				Win32.DeviceContextValues.DCX_CACHE | 
				Win32.DeviceContextValues.DCX_CLIPSIBLINGS | 
				Win32.DeviceContextValues.DCX_USESTYLE));

			if (hDC != IntPtr.Zero)
			{
				using (Graphics g = Graphics.FromHdc(hDC))
				{
					Rectangle rcClient = Win32.GetClientRectangle(Handle);
					Rectangle rcWindow = Win32.GetBounds(Handle);

					if (CaptionOnLeft)
					{
						// Half of the horizontal frame. For example, a 300-pixel window with a
						// 284-pixel client gives 8 pixels per side.
						int left = (rcWindow.Width - rcClient.Width) / 2;
						// In this layout half of the vertical difference serves as both the top
						// caption strip and the bottom border height.
						int bottom = (rcWindow.Height - rcClient.Height) / 2;

						VisualStyleRenderer rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ? VisualStyleElement.Window.SmallFrameLeft.Active :
							VisualStyleElement.Window.SmallFrameLeft.Inactive);

						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(0, bottom, left, rcWindow.Height - bottom);
							rendererBkgnd.DrawBackground(g, rc);
						}

						rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ? VisualStyleElement.Window.SmallFrameRight.Active :
							VisualStyleElement.Window.SmallFrameRight.Inactive);

						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(rcWindow.Width - left, bottom,
								(rcWindow.Width - rcClient.Width) / 2, rcWindow.Height - bottom);

							rendererBkgnd.DrawBackground(g, rc);
						}

						rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ? VisualStyleElement.Window.SmallFrameBottom.Active :
							VisualStyleElement.Window.SmallFrameBottom.Inactive);

						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(0, rcWindow.Height - bottom,
								rcWindow.Width, bottom);

							rendererBkgnd.DrawBackground(g, rc);
						}

						rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ? VisualStyleElement.Window.SmallCaption.Active :
							VisualStyleElement.Window.SmallCaption.Inactive);

						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(0, 0, rcWindow.Width, bottom);

							rendererBkgnd.DrawBackground(g, rc);
						}
					}
					else if (FormBorderStyle == FormBorderStyle.SizableToolWindow || FormBorderStyle == FormBorderStyle.FixedToolWindow)
					{
						int left = (rcWindow.Width - rcClient.Width) / 2;
						// Here the whole vertical difference is used as the bottom border height.
						int bottom = rcWindow.Height - rcClient.Height;
						int captionHeight = SystemInformation.ToolWindowCaptionHeight;

						VisualStyleRenderer rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ? 
							VisualStyleElement.Window.SmallFrameLeft.Active :
							VisualStyleElement.Window.SmallFrameLeft.Inactive);

						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(0, captionHeight, left, rcWindow.Height - captionHeight);
							rendererBkgnd.DrawBackground(g, rc);
						}

						rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ? 
							VisualStyleElement.Window.SmallFrameRight.Active :
							VisualStyleElement.Window.SmallFrameRight.Inactive);

						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(rcWindow.Width - left, captionHeight,
								(rcWindow.Width - rcClient.Width) / 2, rcWindow.Height - captionHeight);

							rendererBkgnd.DrawBackground(g, rc);
						}

						rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ? 
							VisualStyleElement.Window.SmallFrameBottom.Active :
							VisualStyleElement.Window.SmallFrameBottom.Inactive);

						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(0, rcWindow.Height - bottom, 
								rcWindow.Width, bottom);

							rendererBkgnd.DrawBackground(g, rc);
						}
                        
						rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ?
							VisualStyleElement.Window.SmallCaption.Active :
							VisualStyleElement.Window.SmallCaption.Inactive);
                        
						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(0, 0, rcWindow.Width, captionHeight);
							Rectangle rcDestination = rc;
							rcDestination.Width = left;
							// The caption image is laid out over the full window width but clipped
							// to the left slice, and then to the right slice. Only the frame
							// corners next to the client-drawn caption get painted.
							rendererBkgnd.DrawBackground(g, rc, rcDestination);

							rcDestination = new Rectangle(rc.Width - left, 0, left, captionHeight);
							rendererBkgnd.DrawBackground(g, rc, rcDestination);
						}
					}
					else
					{
						int left = (rcWindow.Width - rcClient.Width) / 2;
						int bottom = rcWindow.Height - rcClient.Height;
						int captionHeight = CaptionInClientAreaHeight;

						VisualStyleRenderer rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ? VisualStyleElement.Window.FrameLeft.Active :
							VisualStyleElement.Window.FrameLeft.Inactive);

						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(0, captionHeight, left, rcWindow.Height - captionHeight);
							rendererBkgnd.DrawBackground(g, rc);
						}

						rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ? VisualStyleElement.Window.FrameRight.Active :
							VisualStyleElement.Window.FrameRight.Inactive);

						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(rcWindow.Width - left, captionHeight,
								(rcWindow.Width - rcClient.Width) / 2, rcWindow.Height - captionHeight);

							rendererBkgnd.DrawBackground(g, rc);
						}

						rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ? VisualStyleElement.Window.FrameBottom.Active :
							VisualStyleElement.Window.FrameBottom.Inactive);

						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(0, rcWindow.Height - bottom, 
								rcWindow.Width, bottom);
							rendererBkgnd.DrawBackground(g, rc);
						}

						rendererBkgnd = new VisualStyleRenderer(
							m_bNCActivated ? 
							VisualStyleElement.Window.Caption.Active :
							VisualStyleElement.Window.Caption.Inactive);
                        
						if (rendererBkgnd != null)
						{
							Rectangle rc = new Rectangle(0, 0, rcWindow.Width, captionHeight);
							Rectangle rcDestination = rc;
							rcDestination.Width = left;
							rendererBkgnd.DrawBackground(g, rc, rcDestination);
							rcDestination = new Rectangle(rc.Width - left, 0, left, captionHeight);
							rendererBkgnd.DrawBackground(g, rc, rcDestination);
						}
					}
				}
                
				Win32.ReleaseDC(Handle, hDC);
			}
		}

		/// <summary>
		/// Draws directly on the window outside a paint cycle. It is used by non-client messages
		/// and by text changes.
		/// </summary>
		private void DrawCaption()
		{
			using (Graphics g = Graphics.FromHwnd(Handle))
			{
				DrawCaption(g);
			}
		}

		/// <summary>
		/// Picks one of three caption styles: a black fill under composition, a themed caption
		/// renderer, or a classic gradient. Buttons are drawn after the enabled check, so the
		/// caption-on-left Close button is drawn even with the logo feature off.
		/// </summary>
		private void DrawCaption(Graphics g)
		{
			if (!DesignMode && m_bEvroTroButtonEnabled)
			{
				Rectangle rcWindow = Win32.GetBounds(Handle);
				Rectangle rcClient = Win32.GetClientRectangle(Handle);

				if (CaptionOnLeft)
				{
					if (Win32.IsDWMCompositionEnabled)
					{
						using (Brush b = new SolidBrush(Color.Black))
						{
							// Maps the window bounds into client coordinates, which gives a
							// rectangle that can start at negative offsets and covers the whole
							// window.
							Rectangle rc = RectangleToClient(rcWindow);
							g.FillRectangle(b, rc);
						}
					}
					else if (Application.RenderWithVisualStyles)
					{
						VisualStyleRenderer renderer;

						if (m_bNCActivated)
						{
							renderer = new VisualStyleRenderer(VisualStyleElement.Window.Caption.Active);
						}
						else
						{
							renderer = new VisualStyleRenderer(VisualStyleElement.Window.Caption.Inactive);
						}

						Rectangle captionClientArea = RectangleToClient(rcWindow);

						// Renders a window-sized caption background clipped to the client
						// rectangle.
						renderer.DrawBackground(g, captionClientArea, rcClient);
					}
					else
					{
						Color clrBegin;
						Color clrEnd;
						if (m_bNCActivated)
						{
							clrBegin = SystemColors.ActiveCaption;
							clrEnd = SystemColors.GradientActiveCaption;
						}
						else
						{
							clrBegin = SystemColors.InactiveCaption;
							clrEnd = SystemColors.GradientInactiveCaption;
						}

						// Skipped on an empty client rectangle, because LinearGradientBrush throws
						// on a zero-size rectangle.
						if (!ClientRectangle.IsEmpty)
						{
							using (LinearGradientBrush br = new LinearGradientBrush(rcClient, clrBegin, clrEnd, LinearGradientMode.Vertical))
							{
								g.FillRectangle(br, rcClient);
							} // using br
						}
					}
				}
				else
				{
					if (Win32.IsDWMCompositionEnabled)
					{
						using (Brush b = new SolidBrush(Color.Black))
						{
							Rectangle rc = RectangleToClient(rcWindow);
							// Only the top band, exactly the caption height, is filled, so the
							// rest of the client area stays untouched.
							rc.Height = CaptionInClientAreaHeight;
							g.FillRectangle(b, rc);
						}
					}
					else if (Application.RenderWithVisualStyles)
					{
						Rectangle rcCaption = RectangleToClient(rcWindow);
						rcCaption.Height = CaptionInClientAreaHeight;

						VisualStyleRenderer renderer;

						switch (FormBorderStyle)
						{
						case FormBorderStyle.FixedToolWindow:
						case FormBorderStyle.SizableToolWindow:
							if (m_bNCActivated)
							{
								renderer = new VisualStyleRenderer(VisualStyleElement.Window.SmallCaption.Active);
							}
							else
							{
								renderer = new VisualStyleRenderer(VisualStyleElement.Window.SmallCaption.Inactive);
							}
							break;
						default:
							if (m_bNCActivated)
							{
								renderer = new VisualStyleRenderer(VisualStyleElement.Window.Caption.Active);
							}
							else
							{
								renderer = new VisualStyleRenderer(VisualStyleElement.Window.Caption.Inactive);
							}
							break;
						}

						renderer.DrawBackground(g, rcCaption);
					}
					else
					{
						Color clrBegin;
						Color clrEnd;
						if (m_bNCActivated)
						{
							clrBegin = SystemColors.ActiveCaption;
							clrEnd = SystemColors.GradientActiveCaption;
						}
						else
						{
							clrBegin = SystemColors.InactiveCaption;
							clrEnd = SystemColors.GradientInactiveCaption;
						}

						Rectangle rcCaption = rcClient;
						rcCaption.Height = CaptionInClientAreaHeight;

						// Same guard as the caption-on-left gradient: a brush is never built over
						// a zero-width or zero-height band.
						if (rcCaption.Width > 0 && rcCaption.Height > 0)
						{
							using (LinearGradientBrush br = new LinearGradientBrush(rcCaption, clrBegin, clrEnd, LinearGradientMode.Horizontal))
							{
								g.FillRectangle(br, rcCaption);
							} // using br
						}
					}

					// draw caption string
					TextFormatFlags tff = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
					Rectangle rcCaptionable = CaptionableRect;
					Font fnt = SystemFonts.CaptionFont;
					// Only the measured height is used; 1000 is a wide enough bound for the
					// single-line measurement.
					Size sizeCaptionHeight = TextRenderer.MeasureText(g, Text, fnt, new Size(1000, CaptionInClientAreaHeight), tff);

					// Centres the text vertically. For example, a 27-pixel band and a 15-pixel
					// text give Y 6.
					rcCaptionable.Y = (rcCaptionable.Height - sizeCaptionHeight.Height) / 2;
					if (Location.Y < 0) // what would cause this?
					{
						// With the window above the screen top, the offset is folded in. For
						// example, Location.Y -10 gives (27-15+10)/2 = 11.
						rcCaptionable.Y = (rcCaptionable.Height - sizeCaptionHeight.Height - Location.Y) / 2;
					} 
					rcCaptionable.Height = sizeCaptionHeight.Height;
                    
					if (Win32.IsDWMCompositionEnabled && VisualStyleRenderer.IsSupported)
					{
						Color clrText =  m_bNCActivated ?
							SystemColors.ActiveCaptionText :
							SystemColors.InactiveCaptionText;

						// Under composition the text is drawn with a glow so it stays readable
						// over glass. Otherwise it is drawn with plain GDI text.
						Win32.DrawGlowingText(g, Text, fnt, rcCaptionable, clrText, tff);
					}
					else
					{
						Color clrText = m_bNCActivated ?
							SystemColors.ActiveCaptionText :
							SystemColors.InactiveCaptionText;

						TextRenderer.DrawText(g, Text, fnt, rcCaptionable, clrText, tff);
					}
				}
			}

			// Draw caption buttons
			foreach (CustomCaptionButton ccb in m_listCaptionButtons)
			{
				DrawCaptionButton(g, ccb);
			}
		}

		/// <summary>
		/// Maps button type and state to a visual style element. The Disabled case takes the Normal
		/// element and adds 4 to its state id. The classic path always paints ButtonState.Normal,
		/// so hot, pressed and disabled look alike there.
		/// </summary>
		private void DrawCaptionButton(Graphics g, CustomCaptionButton cpb)
		{
			if (Application.RenderWithVisualStyles)
			{
				VisualStyleElement visStyle;

				switch (cpb.CaptionButton)
				{
				case CustomCaptionButton.CustomCaptionButtonType.Minimize:
					switch (cpb.State)
					{
					case CustomCaptionButton.CustomCaptionButtonState.Pressed:
						visStyle = VisualStyleElement.Window.MinButton.Pressed;
						break;
					case CustomCaptionButton.CustomCaptionButtonState.Hot:
						visStyle = VisualStyleElement.Window.MinButton.Hot;
						break;
					case CustomCaptionButton.CustomCaptionButtonState.Disabled:
						visStyle = VisualStyleElement.Window.MinButton.Normal;
						visStyle = VisualStyleElement.CreateElement(visStyle.ClassName, visStyle.Part, visStyle.State + 4);
						break;
					default:
						visStyle = VisualStyleElement.Window.MinButton.Normal;
						break;
					}
					break;
				case CustomCaptionButton.CustomCaptionButtonType.Maximize:
					switch (cpb.State)
					{
					case CustomCaptionButton.CustomCaptionButtonState.Pressed:
						visStyle = VisualStyleElement.Window.MaxButton.Pressed;
						break;
					case CustomCaptionButton.CustomCaptionButtonState.Hot:
						visStyle = VisualStyleElement.Window.MaxButton.Hot;
						break;
					case CustomCaptionButton.CustomCaptionButtonState.Disabled:
						visStyle = VisualStyleElement.Window.MaxButton.Normal;
						visStyle = VisualStyleElement.CreateElement(visStyle.ClassName, visStyle.Part, visStyle.State + 4);
						break;
					default:
						visStyle = VisualStyleElement.Window.MaxButton.Normal;
						break;
					}
					break;
				case CustomCaptionButton.CustomCaptionButtonType.Restore:
					switch (cpb.State)
					{
					case CustomCaptionButton.CustomCaptionButtonState.Pressed:
						visStyle = VisualStyleElement.Window.RestoreButton.Pressed;
						break;
					case CustomCaptionButton.CustomCaptionButtonState.Hot:
						visStyle = VisualStyleElement.Window.RestoreButton.Hot;
						break;
					case CustomCaptionButton.CustomCaptionButtonState.Disabled:
						visStyle = VisualStyleElement.Window.RestoreButton.Normal;
						visStyle = VisualStyleElement.CreateElement(visStyle.ClassName, visStyle.Part, visStyle.State + 4);
						break;
					default:
						visStyle = VisualStyleElement.Window.RestoreButton.Normal;
						break;
					}
					break;
				case CustomCaptionButton.CustomCaptionButtonType.Help:
					switch (cpb.State)
					{
					case CustomCaptionButton.CustomCaptionButtonState.Pressed:
						visStyle = VisualStyleElement.Window.HelpButton.Pressed;
						break;
					case CustomCaptionButton.CustomCaptionButtonState.Hot:
						visStyle = VisualStyleElement.Window.HelpButton.Hot;
						break;
					case CustomCaptionButton.CustomCaptionButtonState.Disabled:
						visStyle = VisualStyleElement.Window.HelpButton.Normal;
						visStyle = VisualStyleElement.CreateElement(visStyle.ClassName, visStyle.Part, visStyle.State + 4);
						break;
					default:
						visStyle = VisualStyleElement.Window.HelpButton.Normal;
						break;
					}
					break;
				case CustomCaptionButton.CustomCaptionButtonType.Close:
				default:
					// In the caption-on-left layout Close uses the small tool-window close
					// element, matching the smaller rectangle GetCustomCaptionButtonRect gives
					// there.
					if (CaptionOnLeft)
					{
						switch (cpb.State)
						{
						case CustomCaptionButton.CustomCaptionButtonState.Pressed:
							visStyle = VisualStyleElement.Window.SmallCloseButton.Pressed;
							break;
						case CustomCaptionButton.CustomCaptionButtonState.Hot:
							visStyle = VisualStyleElement.Window.SmallCloseButton.Hot;
							break;
						case CustomCaptionButton.CustomCaptionButtonState.Disabled:
							visStyle = VisualStyleElement.Window.SmallCloseButton.Normal;
							visStyle = VisualStyleElement.CreateElement(visStyle.ClassName, visStyle.Part, visStyle.State + 4);
							break;
						default:
							visStyle = VisualStyleElement.Window.SmallCloseButton.Normal;
							break;
						}
					}
					else
					{
						switch (cpb.State)
						{
						case CustomCaptionButton.CustomCaptionButtonState.Pressed:
							visStyle = VisualStyleElement.Window.CloseButton.Pressed;
							break;
						case CustomCaptionButton.CustomCaptionButtonState.Hot:
							visStyle = VisualStyleElement.Window.CloseButton.Hot;
							break;
						case CustomCaptionButton.CustomCaptionButtonState.Disabled:
							visStyle = VisualStyleElement.Window.CloseButton.Normal;
							visStyle = VisualStyleElement.CreateElement(visStyle.ClassName, visStyle.Part, visStyle.State + 4);
							break;
						default:
							visStyle = VisualStyleElement.Window.CloseButton.Normal;
							break;
						}
					}
					break;
				}

				VisualStyleRenderer renderer = new VisualStyleRenderer(visStyle);
				renderer.DrawBackground(g, GetCustomCaptionButtonRect(cpb));
			}
			else
			{
				// Close is the fallback, so unmapped types draw as Close.
				CaptionButton captionButtons = CaptionButton.Close;

				switch (cpb.CaptionButton)
				{
				case CustomCaptionButton.CustomCaptionButtonType.Minimize:
					captionButtons = CaptionButton.Minimize;
					break;
				case CustomCaptionButton.CustomCaptionButtonType.Maximize:
					captionButtons = CaptionButton.Maximize;
					break;
				case CustomCaptionButton.CustomCaptionButtonType.Restore:
					captionButtons = CaptionButton.Restore;
					break;
				case CustomCaptionButton.CustomCaptionButtonType.Help:
					captionButtons = CaptionButton.Help;
					break;
				case CustomCaptionButton.CustomCaptionButtonType.Close:
					break;
				}

				try
				{
					Rectangle rect = GetCustomCaptionButtonRect(cpb);
					ControlPaint.DrawCaptionButton(g, rect, captionButtons, ButtonState.Normal);
				}
				catch (System.Exception ex)
				{
					// The exception and any inner exception are traced before it is rethrown, so
					// the failure still propagates to the caller.
					ShoreTrace.TraceLn("[+]Rare exception from AppBarForm:");
					ShoreTrace.TraceLn(ex.Message);
					ShoreTrace.TraceLn(ex.StackTrace);
					if (ex.InnerException != null)
					{
						ShoreTrace.TraceLn("[+]Information on inner-exception:");
						ShoreTrace.TraceLn(ex.InnerException.Message);
						ShoreTrace.TraceLn(ex.InnerException.StackTrace);
					}
					throw;
				}
			}
		}

		#endregion

		/// <summary>
		/// Runs via BeginInvoke after the theme or composition message is processed. It reapplies
		/// double buffering, sets the button background to black under glass, refreshes styles and
		/// glass margins, and relays out.
		/// </summary>
		private void OnThemeOrDWMChange()
		{
			this.DoubleBuffered = !Win32.IsDWMCompositionEnabled;
			m_wndEvrotroButton.BackColor = Win32.IsDWMCompositionEnabled ? Color.Black : Color.Transparent;
			UpdateStyles();
			UpdateGlassDimensions();
			DoLayoutOnCaptionChange();
		}

		/// <summary>
		/// Measures the non-client shrink by running OnNonClientAreaCalcSize on a 1000×1000 probe.
		/// With a 27-pixel caption the probe grows to 1027 high, so the result is (x, y-27). The
		/// probe can also schedule a relayout as a side effect.
		/// </summary>
		private Size SizeFromClientSize(int x, int y)
		{
			Rectangle rcClient = new Rectangle(0, 0, 1000, 1000);
			OnNonClientAreaCalcSize(ref rcClient);
			return new Size(x + (1000 - rcClient.Width), y + (1000 - rcClient.Height));
		}

		protected override void SetBoundsCore(int x, int y, int width, 
			int height, BoundsSpecified specified)
		{
			// m_eLastWindowState is refreshed by each custom WM_NCCALCSIZE, so the current height
			// is kept only until a calc-size pass records Normal.
			if (!DesignMode && m_bEvroTroButtonEnabled && 
				!CaptionOnLeft &&
                WindowState == System.Windows.Forms.FormWindowState.Normal &&
				m_eLastWindowState != System.Windows.Forms.FormWindowState.Normal)
			{
				// Prevent this window from changing height when restoring,
				// because we do a lot of work in WM_NCCALCSIZE that causes
				// height to change on restore (since our window is larger
				// than what Windows believes)
				base.SetBoundsCore(x, y, width, Height, specified);
			}
			else
			{
				base.SetBoundsCore(x, y, width, height, specified);
			}
		}

		// mimic the MSDN article on how to do this
		protected override void WndProc(ref Message msg)
		{
			// Messages are handled in two passes. The first switch decides whether to call the
			// base handler and may replace the WParam; the second switch post-processes after the
			// base call. In design mode everything goes straight to the base.
			if (!DesignMode)
			{
				bool bCallBase = true;
				bool bMessageIntercepted = false;

				// WM_NCPAINT can swap the WParam for a region this code creates. The original is
				// restored before the helper frees that region.
				IntPtr origWParam = msg.WParam;

				// Non-Client pointers for erasing default window decorations
				NCPaintHelper helper = null;

				// WM_NCHITTEST and DWM
				switch ((Win32.WindowsMessages)msg.Msg)
				{
				case Win32.WindowsMessages.WM_NCHITTEST:
					{
						// When DwmDefWindowProc produces a non-zero result, the base handler is
						// skipped. The post-base WM_NCHITTEST branch still passes that result
						// through PostNCHitTest.
						if (m_bEvroTroButtonEnabled && Win32.IsDWMCompositionEnabled)
						{
							bCallBase = false;

							Win32.CallDwmBase(ref msg);

							if (msg.Result.ToInt32() != 0)
							{
								// Just return DwmDefWindowProc's value and don't
								// bother processing the message further

								break;
							}

							// otherwise, if msg.lResult is 0, it means that DwmDefWindowProc
							// doesn't know how to handle this message, and we can do our thing

							bCallBase = true;
						}
					}
					break;
				case Win32.WindowsMessages.WM_NCPAINT:
					{
						if (m_bEvroTroButtonEnabled && !Win32.IsDWMCompositionEnabled)
						{
							if (Application.RenderWithVisualStyles)
							{
								// With visual styles an empty region is handed to the default
								// painter, so it paints no frame; DrawFrameUsingVisualStyles
								// paints it after the base call.
								helper = new NCPaintHelper();

								if (helper != null)
								{
									IntPtr hRgn = helper.GenerateEmptyRegion();

									if (hRgn != IntPtr.Zero)
									{
										msg.WParam = hRgn;
										bMessageIntercepted = true;
									}
								}
							}
							else
							{
								if (!CaptionOnLeft)
								{
									// The classic path hands over the update region minus the
									// caption band, so default frame painting leaves the caption
									// drawn in the client area alone.
									helper = new NCPaintHelper(Handle, msg.WParam, CaptionInClientAreaHeight);

									if (helper != null)
									{
										IntPtr hRgn = helper.GenerateNewRegion();

										if (hRgn != IntPtr.Zero)
										{
											msg.WParam = hRgn;
											bMessageIntercepted = true;
										}
									}
								}
							}
						}
					}
					break;
				case Win32.WindowsMessages.WM_NCACTIVATE:
					// The activation flag is recorded before anything else, because every drawing
					// path and button-state choice reads it.
					m_bNCActivated = (msg.WParam.ToInt32() != 0);

					if (m_bEvroTroButtonEnabled && !Win32.IsDWMCompositionEnabled && !CaptionOnLeft)
					{
						//
						// never call 
						// DefWindowProc(WM_NCACTIVATE) it will draw the default
						// border!
						//
						// We must always run our code paint our own borders
						//
						bCallBase = false;
						// The base handler is skipped so the standard frame is not drawn, and a
						// result of 1 lets the activation change go ahead. The post-base branch
						// repaints the frame.
						msg.Result = new IntPtr(1); // do what doesn't suck!
					}
					break;
				case Win32.WindowsMessages.WM_NCLBUTTONDOWN:
					//
					// We want to ignore mouse click on the title bar
					//
					if (m_bEvroTroButtonEnabled &&
						Win32.IsDWMCompositionEnabled)
					{
						switch (msg.WParam.ToInt32() /* hit test code*/)
						{
						case (int)Win32.HitTestCodes.HTMINBUTTON:
						case (int)Win32.HitTestCodes.HTMAXBUTTON:
						case (int)Win32.HitTestCodes.HTCLOSE:
							// LParam packs the screen coordinates as two 16-bit words. The
							// Point(int) constructor splits them, and the unchecked cast keeps
							// 64-bit values from overflowing.
							Point ptCursor = new Point(unchecked((int)msg.LParam.ToInt64()));
							Rectangle rcWindow = Win32.GetBounds(msg.HWnd);
							int yMenuBar = Win32.GetSystemMetrics(53 /*SM_CYSMSIZE*/);
							int nTitleHeight = 0;

							// The click is passed on only inside the small-caption-height band.
							// For example, with a window top of 100 and a metric of 22, a click at
							// Y 110 reaches the base handler and one at Y 130 is swallowed.
							if (rcWindow.Top > 0)
							{
								nTitleHeight = rcWindow.Top + yMenuBar;
							}
							else
							{
								nTitleHeight = yMenuBar;
							}

							//
							// Don't eat the mouse message if it's on the TitleBar's Menu Bar
							//
							if (ptCursor.Y > nTitleHeight)
							{
								bCallBase = false;
								msg.Result = IntPtr.Zero;
							}
							else
							{
								bCallBase = true;
								msg.Result = (IntPtr)Win32.HitTestCodes.HTCLIENT;
							}

							break;
						}
					}

					// This runs after the DWM button filter; the inner break only leaves the inner
					// switch. A true result from the override swallows the click.
					if (OnNCLButtonDown((Win32.HitTestCodes)msg.WParam.ToInt32(), 
						new Point(unchecked((int)msg.LParam.ToInt64()))))
					{
						bCallBase = false;
						msg.Result = IntPtr.Zero;
					}
					break;
				case Win32.WindowsMessages.WM_NCMOUSEMOVE:
					if (OnNcMouseMove((Win32.HitTestCodes)msg.WParam.ToInt32(), 
						new Point(unchecked((int)msg.LParam.ToInt64()))))
					{
						bCallBase = false;
						msg.Result = IntPtr.Zero;
					}
					break;
				case Win32.WindowsMessages.WM_NCUAHDRAWCAPTION:
				case Win32.WindowsMessages.WM_NCUAHDRAWFRAME:
					// These caption- and frame-drawing messages are answered with 0 and not passed
					// on whenever the form draws its own caption.
					if (m_bEvroTroButtonEnabled || CaptionOnLeft)
					{
						bCallBase = false;
						msg.Result = IntPtr.Zero;
					}
					break;
				case Win32.WindowsMessages.WM_THEMECHANGED:
				case Win32.WindowsMessages.WM_DWMCOMPOSITIONCHANGED:
					// The heavy work is deferred until after this message. The flag makes the next
					// WM_SETCURSOR repaint the logo button.
					BeginInvoke(new MethodInvoker(OnThemeOrDWMChange));
					m_bNoSetCursorSinceThemeChange = true;
					break;
				}

				if (bCallBase)
				{
					base.WndProc(ref msg);
				}

				switch ((Win32.WindowsMessages)msg.Msg)
				{
				case Win32.WindowsMessages.WM_SETTINGCHANGE:
					ShoreTrace.TraceLn("AppBarForm WndProc SETTINGCHANGE");
					// Only a floating bar is adjusted. It is pulled back inside the virtual
					// screen's right and bottom edges. For example, with a right edge of 1920 and
					// a window spanning 1800 to 2100, it moves to 1620 to 1920. A window wider
					// than the screen is pinned to the left edge and shrunk. Left and top overflow
					// are not corrected.
					if (!AppBarDocked)
					{
						// make sure we're on-screen
						Win32.RECT rc;
						Win32.GetWindowRect(Handle, out rc);

						bool bChanged = false;
						if (rc.right > SystemInformation.VirtualScreen.Right)
						{
							if (rc.Width > SystemInformation.VirtualScreen.Width)
							{
								rc.left = SystemInformation.VirtualScreen.Left;
							}
							else
							{
								rc.left = SystemInformation.VirtualScreen.Right - rc.Width;
							}

							rc.right = SystemInformation.VirtualScreen.Right;
							bChanged = true;
						}

						if (rc.bottom > SystemInformation.VirtualScreen.Bottom)
						{
							if (rc.Height > SystemInformation.VirtualScreen.Height)
							{
								rc.top = SystemInformation.VirtualScreen.Top;
							}
							else
							{
								rc.top = SystemInformation.VirtualScreen.Bottom - rc.Height;
							}
							rc.bottom = SystemInformation.VirtualScreen.Bottom;
							bChanged = true;
						}

						if (bChanged)
						{
							Win32.MoveWindow(Handle, rc.left, rc.top, rc.Width, rc.Height, true);
						}
					}
					break;
				case Win32.WindowsMessages.WM_SETCURSOR:
					if (m_bNoSetCursorSinceThemeChange)
					{
						if (m_wndEvrotroButton != null &&
							m_wndEvrotroButton.Visible)
						{
							m_wndEvrotroButton.Invalidate();
							m_wndEvrotroButton.Update();
						}
						m_bNoSetCursorSinceThemeChange = false;
					}
					break;
				case Win32.WindowsMessages.WM_NCCALCSIZE:
					// Both lParam forms are handled: a bare RECT when WParam is zero,
					// NCCALCSIZE_PARAMS otherwise. The proposed client rectangle is grown upward
					// by the caption height and written back. Empty sizes are left alone.
					if (m_bEvroTroButtonEnabled && !CaptionOnLeft)
					{
						if (msg.WParam == IntPtr.Zero)
						{
							Win32.RECT rect = (Win32.RECT)msg.GetLParam(typeof(Win32.RECT));
							Rectangle rc = rect.Rectangle;

							if (!rc.Size.IsEmpty)
							{

								OnNonClientAreaCalcSize(ref rc);
								rect.Rectangle = rc;
								Marshal.StructureToPtr(rect, msg.LParam, false);
							}
						}
						else
						{
							Win32.NCCALCSIZE_PARAMS calcsize = 
								(Win32.NCCALCSIZE_PARAMS)msg.GetLParam(typeof(Win32.NCCALCSIZE_PARAMS));

							Rectangle rc = calcsize.rectProposed.Rectangle;                            
							if (!rc.Size.IsEmpty)
							{
								OnNonClientAreaCalcSize(ref rc);
								calcsize.rectProposed.Rectangle = rc;
								Marshal.StructureToPtr(calcsize, msg.LParam, false);
							}
						}

						// fake a WVR_REDRAW
						msg.Result = IntPtr.Zero;

						m_eLastWindowState = WindowState;
					}
					break;
				case Win32.WindowsMessages.WM_NCHITTEST:
					// Every hit-test result passes through PostNCHitTest, whether it came from the
					// base handler or from DwmDefWindowProc.
					msg.Result = new IntPtr((int)PostNCHitTest(new Point(unchecked((int)msg.LParam.ToInt64())), 
						(Win32.HitTestCodes)msg.Result.ToInt32()));
					break;
				case Win32.WindowsMessages.WM_NCPAINT:
					// Without composition this draws the themed frame and repaints the logo
					// button. With composition it draws the caption directly.
					if (m_bEvroTroButtonEnabled)
					{
						if (!Win32.IsDWMCompositionEnabled)
						{
							if (Application.RenderWithVisualStyles)
							{
								DrawFrameUsingVisualStyles();
							}
							m_wndEvrotroButton.Invalidate();
							m_wndEvrotroButton.Update();
						}
						else
						{
							DrawCaption();
						}
					}
					break;
				case Win32.WindowsMessages.WM_PAINT:
					// The logo button is refreshed after every form paint so the caption fill
					// drawn in OnPaint does not cover it.
					if(m_bEvroTroButtonEnabled)
						m_wndEvrotroButton.Refresh();
					break;
				case Win32.WindowsMessages.WM_NCACTIVATE:
					if (m_bEvroTroButtonEnabled &&
						!Win32.IsDWMCompositionEnabled)
					{
						// Button states follow the new activation, then the frame and caption are
						// repainted, because the base handler was skipped in the first pass.
						UpdateCaptionButtonStates(msg.WParam.ToInt32() != 0);
                        
						if (Application.RenderWithVisualStyles)
						{
							DrawFrameUsingVisualStyles();
						}

						DrawCaption();
						m_wndEvrotroButton.Refresh();

						if (!Application.RenderWithVisualStyles)
						{
							// The classic path forces a full non-client repaint. WParam 1 means
							// the whole window, and GenerateNewRegion turns that into the window
							// rectangle minus the caption.
							Win32.SendMessage(new HandleRef(this, Handle), (int)Win32.WindowsMessages.WM_NCPAINT, (IntPtr)1, IntPtr.Zero);
						}
					}
					break;
				case Win32.WindowsMessages.WM_SYSCOMMAND:
					{
						switch ((Win32.SystemCommands)msg.WParam.ToInt32())
						{
						case Win32.SystemCommands.SC_MINIMIZE:
						case Win32.SystemCommands.SC_MAXIMIZE:
						case Win32.SystemCommands.SC_MAXIMIZE2:
						case Win32.SystemCommands.SC_RESTORE:
						case Win32.SystemCommands.SC_RESTORE2:
							// Rebuilds the list after min, max or restore so Maximize and Restore
							// swap to match the new state.
							UpdateCaptionButtons();
							break;
						}
					}
					break;
				default:
					break;
				}

				if (bMessageIntercepted)
				{
					msg.WParam = origWParam;
				}

				// Frees any region the helper created, after the base handler has used it and
				// after the original WParam is back in place.
				if (helper != null)
				{
					helper.Dispose();
				}
			}
			else
			{
				base.WndProc(ref msg);
			}
		}

		/// <summary>
		/// Only HTCLIENT and HTCAPTION are changed. A custom button's code wins when the cursor is
		/// inside its rectangle; if two match, the later one wins. The top-edge check runs
		/// afterwards, so a button inside the top band reports a sizing code instead.
		/// </summary>
		protected virtual Win32.HitTestCodes PostNCHitTest(Point ptScreen, Win32.HitTestCodes hitTest)
		{
			if (!DesignMode && m_bEvroTroButtonEnabled)
			{
				switch (hitTest)
				{
				case Win32.HitTestCodes.HTCLIENT:
				case Win32.HitTestCodes.HTCAPTION:
					if (!Win32.IsDWMCompositionEnabled || CaptionOnLeft)
					{
						Point ptClient = PointToClient(ptScreen);
						foreach (CustomCaptionButton ccb in m_listCaptionButtons)
						{
							if (GetCustomCaptionButtonRect(ccb).Contains(ptClient))
							{
								hitTest = ccb.HitTest;
							}
						}
					}

					// The top resize band is the resize border plus one pixel. For example, with
					// Top 100 and a border of 4, any Y below 105 qualifies. Corners extend twice
					// the horizontal border thickness in from each side.
					if (ptScreen.Y < (Top + SystemInformation.VerticalResizeBorderThickness + 1))
					{
						if (ptScreen.X < (Left + (2 * SystemInformation.HorizontalResizeBorderThickness)))
						{
							hitTest = Win32.HitTestCodes.HTTOPLEFT;
						}
						else if (ptScreen.X > (Right - (2 * SystemInformation.HorizontalResizeBorderThickness)))
						{
							hitTest = Win32.HitTestCodes.HTTOPRIGHT;
						}
						else
						{
							hitTest = Win32.HitTestCodes.HTTOP;
						}
					}
                    
					// A remaining HTCLIENT on the form itself becomes HTCAPTION, so dragging the
					// bare form surface moves the window.
					if (hitTest == Win32.HitTestCodes.HTCLIENT)
					{
						hitTest = Win32.HitTestCodes.HTCAPTION;
					}
					break;
				}
			}
            
			return hitTest;
		}

		/// <summary>
		/// The button under the cursor turns Hot. The others go to Normal when the window is active
		/// and to Disabled when it is not. Only changed buttons are invalidated. The result stays
		/// false, so WndProc still calls the base handler.
		/// </summary>
		protected virtual bool OnNcMouseMove(Win32.HitTestCodes hitTest, Point ptScreen)
		{
			bool bForceRepaint = false;

			if (CaptionOnLeft || !Win32.IsDWMCompositionEnabled)
			{
				Rectangle rc;
				foreach (CustomCaptionButton ccb in m_listCaptionButtons)
				{
					rc = GetCustomCaptionButtonRect(ccb);
                    
					if (ccb.HitTest == hitTest)
					{
						if (ccb.State != CustomCaptionButton.CustomCaptionButtonState.Hot)
						{
							ccb.State = CustomCaptionButton.CustomCaptionButtonState.Hot;
							Invalidate(rc);
						}
					}
					else
					{
						if (m_bNCActivated)
						{
							if (ccb.State != CustomCaptionButton.CustomCaptionButtonState.Normal)
							{
								ccb.State = CustomCaptionButton.CustomCaptionButtonState.Normal;
								Invalidate(rc);
							}
						}
						else
						{
							if (ccb.State != CustomCaptionButton.CustomCaptionButtonState.Disabled)
							{
								ccb.State = CustomCaptionButton.CustomCaptionButtonState.Disabled;
								Invalidate(rc);
							}
						}
					}
				}
			}
			return bForceRepaint;
		}

		/// <summary>
		/// Acts only in the caption-on-left layout. Pressing a button captures the mouse so
		/// OnMouseMove and OnMouseUp keep tracking it. Returning true makes WndProc swallow the
		/// message.
		/// </summary>
		protected virtual bool OnNCLButtonDown(Win32.HitTestCodes hitTest, Point ptScreen)
		{
			bool bForceRepaint = false;

			if (CaptionOnLeft)
			{
				CustomCaptionButton ccb = CustomCaptionButtonFromHitTest(hitTest);

				if (ccb != null)
				{
					ccb.State = CustomCaptionButton.CustomCaptionButtonState.Pressed;
					Capture = true;
					Invalidate(GetCustomCaptionButtonRect(ccb));
					bForceRepaint = true;
				}
			}
			return bForceRepaint;
		}

		// these methods below are used to simulate caption buttons on the form

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// While captured, a button shows Pressed only while the cursor is over it, so dragging
			// off and back toggles the pressed look.
			if (CaptionOnLeft && Capture)
			{
				Rectangle rc;

				foreach (CustomCaptionButton ccb in m_listCaptionButtons)
				{
					rc = GetCustomCaptionButtonRect(ccb);

					if (rc.Contains(e.Location))
					{
						if (ccb.State != CustomCaptionButton.CustomCaptionButtonState.Pressed)
						{
							ccb.State = CustomCaptionButton.CustomCaptionButtonState.Pressed;
							Invalidate(rc);
						}
					}
					else
					{
						if (m_bNCActivated)
						{
							if (ccb.State != CustomCaptionButton.CustomCaptionButtonState.Normal)
							{
								ccb.State = CustomCaptionButton.CustomCaptionButtonState.Normal;
								Invalidate(rc);
							}
						}
						else
						{
							if (ccb.State != CustomCaptionButton.CustomCaptionButtonState.Disabled)
							{
								ccb.State = CustomCaptionButton.CustomCaptionButtonState.Disabled;
								Invalidate(rc);
							}
						}
					}
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Releasing capture fires only buttons still Pressed, i.e. those the cursor is over.
			// Releasing elsewhere leaves them reset and triggers no action.
			if (Capture && CaptionOnLeft && (e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				Capture = false;
				foreach (CustomCaptionButton ccb in m_listCaptionButtons)
				{
					if (ccb.State == CustomCaptionButton.CustomCaptionButtonState.Pressed)
					{
						ccb.State = CustomCaptionButton.CustomCaptionButtonState.Normal;
						Invalidate(GetCustomCaptionButtonRect(ccb));
						PerformCaptionButtonAction(ccb);
					}
				}
			}

			base.OnMouseUp(e);
		}

		private void PerformCaptionButtonAction(CustomCaptionButton ccb)
		{
			// SC_SEPARATOR acts as a "no action" value. The command is posted so it runs after the
			// mouse-up processing has finished.
			Win32.SystemCommands scAction = Win32.SystemCommands.SC_SEPARATOR;
			switch (ccb.CaptionButton)
			{
			case CustomCaptionButton.CustomCaptionButtonType.Close:
				scAction = Win32.SystemCommands.SC_CLOSE;
				break;
			case CustomCaptionButton.CustomCaptionButtonType.Help:
				scAction = Win32.SystemCommands.SC_CONTEXTHELP;
				break;
			case CustomCaptionButton.CustomCaptionButtonType.Maximize:
				scAction = Win32.SystemCommands.SC_MAXIMIZE;
				break;
			case CustomCaptionButton.CustomCaptionButtonType.Minimize:
				scAction = Win32.SystemCommands.SC_MINIMIZE;
				break;
			case CustomCaptionButton.CustomCaptionButtonType.Restore:
				scAction = Win32.SystemCommands.SC_RESTORE;
				break;
			}

			if (scAction != Win32.SystemCommands.SC_SEPARATOR)
			{
				Win32.PostMessage(new HandleRef(this, Handle),
					(int)Win32.WindowsMessages.WM_SYSCOMMAND, (IntPtr)(int)scAction, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Returns the first button whose hit code matches, or null when none does.
		/// </summary>
		private CustomCaptionButton CustomCaptionButtonFromHitTest(Win32.HitTestCodes hitTest)
		{
			foreach (CustomCaptionButton ccb in m_listCaptionButtons)
			{
				if (ccb.HitTest == hitTest)
					return ccb;
			}
			return null;
		}

		/// <summary>
		/// Relays out the form and repaints the logo button when it is visible. It is queued from
		/// OnNonClientAreaCalcSize and OnThemeOrDWMChange.
		/// </summary>
		private void DoLayoutOnCaptionChange()
		{
			PerformLayout();
			if (m_wndEvrotroButton != null && m_wndEvrotroButton.Visible)
			{
				m_wndEvrotroButton.Invalidate();
				m_wndEvrotroButton.Update();
			}
		}

		// cf. WM_NCCALCSIZE
		protected virtual void OnNonClientAreaCalcSize(ref Rectangle bounds)
		{
			// Moves the client top up by the caption height. For example, Y 100 and H 500 become Y
			// 73 and H 527 with a 27-pixel caption. The caption-on-left layout is left unchanged.
			if (!CaptionOnLeft)
			{
				int nCaptionHeight = CaptionInClientAreaHeight;
				bounds.Y -= nCaptionHeight;
				bounds.Height += nCaptionHeight;

				if (nCaptionHeight != m_nCachedCaptionHeight)
				{
                    // The relayout is deferred with BeginInvoke because this runs inside a
                    // size-calculation message.
                    BeginInvoke(new MethodInvoker(DoLayoutOnCaptionChange));
					m_nCachedCaptionHeight = nCaptionHeight;
				}
			}
		}

		#region Properties

		/// <summary>
		/// Indicate whether we're drawing a special caption with a EvroTro button
		/// at the far left
		/// </summary>
		public bool EvroTroButtonEnabled
		{
			get
			{
				return m_bEvroTroButtonEnabled;
			}
			set
			{
				if (m_bEvroTroButtonEnabled != value)
				{
					// The field is set first because UpdateCaptionButtons and
					// UpdateGlassDimensions both read it.
					m_bEvroTroButtonEnabled = value;
                    
					UpdateCaptionButtons();
					UpdateGlassDimensions();

					// force an NC invalidate
					Size = new Size(Width, Height + (m_bEvroTroButtonEnabled ? 1 : -1));
				}
			}
		}

		/// <summary>
		/// Sets Padding so docked child controls stay clear of the caption or glass area, and
		/// passes the same values to DWM as glass margins. It also places and shows the logo
		/// button, or hides it.
		/// </summary>
		private void UpdateGlassDimensions()
		{
			if (CaptionOnLeft)
			{
				if (m_bEvroTroButtonEnabled)
				{
					// Caption-on-left layout: the left padding is the logo button width plus 4 (40
					// for a 36-pixel button), and the right padding leaves room for the small
					// Close button.
					Padding = new Padding(
						m_wndEvrotroButton.Width + 4,
						0,
						SystemInformation.ToolWindowCaptionButtonSize.Width,
						0);
                    
					// account for WS_EX_CLIENTEDGE
					if (!Application.RenderWithVisualStyles)
					{
						// Classic drawing adds 4 more pixels on the right.
						Padding = new Padding(Padding.Left, Padding.Top, Padding.Right + 4, Padding.Bottom);
					}
                    
					Win32.MARGINS marg = new Win32.MARGINS();
					marg.Left = Padding.Left;
					marg.Right = Padding.Right;
					Win32.ExtendGlassIntoClientArea(this, marg);
					m_wndEvrotroButton.Location = Point.Empty;
					m_wndEvrotroButton.Show();
					m_wndEvrotroButton.BringToFront();
				}
				else
				{
					// With the logo feature off, the caption-on-left layout keeps a 15-pixel glass
					// strip on the left and hides the button.
					Padding = new Padding(15, 0, 0, 0);
                    
					Win32.MARGINS marg = new Win32.MARGINS();
					marg.Left = Padding.Left;
					Win32.ExtendGlassIntoClientArea(this, marg);
					m_wndEvrotroButton.Hide();
				}
			}
			else
			{
				if (m_bEvroTroButtonEnabled)
				{
					// In the other layouts the top padding and the top glass margin both equal the
					// caption height.
					int yBottomEdge = CaptionInClientAreaHeight;
					Padding = new Padding(0, yBottomEdge, 0, 0);
                    
					Win32.MARGINS marg = new Win32.MARGINS();
					marg.Top = yBottomEdge;
					Win32.ExtendGlassIntoClientArea(this, marg);
					if (Application.RenderWithVisualStyles)
					{
						m_wndEvrotroButton.Location = new System.Drawing.Point(0, 10);
					}
					else
					{
						m_wndEvrotroButton.Location = new System.Drawing.Point(0, 5);
					}
					m_wndEvrotroButton.Show();
					m_wndEvrotroButton.BringToFront();
				}
				else
				{
					Padding = new Padding();
					Win32.DontExtendGlassIntoClientArea(this);
					m_wndEvrotroButton.Hide();
				}
			}
		}

		#endregion

		#region Logo Button Events/Methods

		private void m_wndEvrotroButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnEvroTroButtonMouseDown();
		}
        
		private void m_wndEvrotroButton_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// perform default menu action
			PCMClose();
		}

		/// <summary>
		/// Opens or closes the logo button's popup menu
		/// </summary>
		protected virtual void OnEvroTroButtonMouseDown()
		{
			// Toggles the menu. Nothing happens without an assigned menu. The button is pressed
			// and the flag set only when showing the menu.
			if (m_popupMenu != null)
			{
				if (m_bLogoMenuOpen)
				{
					m_bLogoMenuOpen = false;
					m_popupMenu.HidePopup();
				}
				else
				{
					// must press the button _before_ showing the popup, otherwise it will pop out
					// and then in before the menu pops up (looks quite wierd)
					m_popupMenu.ShowPopup(m_wndEvrotroButton.PointToScreen(m_ptButtonOffset));
					m_wndEvrotroButton.Pressed = true;
					m_bLogoMenuOpen = true;
				}
			}
		}

		/// <summary>
		/// Cuts the logo button's shape out of the popup's window region so the button stays
		/// visible over the menu. The button starts at the negated anchor offset in popup
		/// coordinates; with (2,17) it spans (-2,-17) to (34,19). It is shifted when the popup was
		/// pushed by a screen edge.
		/// </summary>
		private void ClipEvroTroButton(PopupControl pc)
		{
			if (pc != null)
			{
				Rectangle rcSource = new Rectangle(new Point(0, 0), pc.Bounds.Size);

				// pretty sure the menu is done coming down, clip the popup
				if (rcSource.Height > 20)
				{
					Region rgnSource = new Region(rcSource);

					Rectangle rcTBtn = new Rectangle(new Point(
						-m_ptButtonOffset.X, -m_ptButtonOffset.Y),
						m_wndEvrotroButton.Size);

					Rectangle rcToCheck = m_wndEvrotroButton.RectangleToScreen(
						m_wndEvrotroButton.Bounds);

					if (rcToCheck.Left < rcTBtn.Left)
					{
						rcTBtn.X = rcToCheck.Left;
					}
					else if (rcToCheck.Top < rcTBtn.Top)
					{
						rcTBtn.Y = rcToCheck.Top;
					}
					else
					{
						Point ptToCheck = m_wndEvrotroButton.PointToScreen(m_ptButtonOffset);
						ptToCheck.Y += pc.Bounds.Height;
						ptToCheck.X += pc.Bounds.Width;

						Rectangle rcScreen = 
							Screen.FromControl(this).Bounds;

						if (ptToCheck.Y > rcScreen.Bottom)
						{
							// If the popup would have run past the screen bottom, the button
							// rectangle is moved down by the popup height. If it would have run
							// past the right edge, it is moved right by the overflow.
							rcTBtn.Y += pc.Bounds.Height; 
						}
						if (ptToCheck.X > rcScreen.Right)
						{
							rcTBtn.X += ptToCheck.X - rcScreen.Right;
						}
					}
					// get the shortcut bar's mask region for the button
					using (Region rgnMask = m_wndEvrotroButton.GetMaskRegion(rcTBtn.Location))
					{
						// exclude it and save off this popup control's window region
						rgnSource.Exclude(rgnMask);
					}
					pc.IPopup.PopupForm.Region = rgnSource;
				}
			}
		}

		public PopupMenu EvroTroButtonMenu
		{
			get
			{
				return m_popupMenu;
			}
			set
			{
				// Switching menus detaches the old menu's Popup and CloseUp handlers before
				// attaching them to the new one. Null clears the menu.
				if (m_popupMenu != value)
				{
					if (m_popupMenu != null)
					{
						m_popupMenu.Popup -= new EventHandler(EvroTroButtonMenu_Popup);
						m_popupMenu.CloseUp -= new EventHandler(EvroTroButtonMenu_CloseUp);
					}

					m_popupMenu = value;

					if (m_popupMenu != null)
					{
						m_popupMenu.Popup += new EventHandler(EvroTroButtonMenu_Popup);
						m_popupMenu.CloseUp += new EventHandler(EvroTroButtonMenu_CloseUp);
					}
				}
			}
		}

		/// <summary>
		/// Callback method for when the logo button's popup menu closes
		/// </summary>
		/// <param name="sender"> PopupMenu object from shortcut Menu Bar Manager</param>
		/// <param name="e"></param>
		private void EvroTroButtonMenu_CloseUp(object sender, System.EventArgs e)
		{
			// set all members to "up" states . . .
			m_wndEvrotroButton.Pressed = false;

			// start a timer to reset the "m_bLogoMenuOpen" flag.  This is important because we know
			// that when the mouse button is down, it's in the Logo button in order to make the menu
			// go away.  We have no way to know if the user actually dismissed it from the Logo button
			// and not somewhere else on the screen.  What we do know is that when this Popup comes
			// down it's not really gone yet -- it does this fade out.
			m_timerMenuClosed.Enabled = true;
            
			// Tooltips are controlled by the parent window state
			m_toolTipController.SetSuperTip(m_wndEvrotroButton, IsForegroundApp ? m_SuperToolTip : null);
		}

		/// <summary>
		/// Callback method for when the PopupMenu is shown, so that we can update the "EvroTro Menu Button"
		/// </summary>
		/// <param name="sender"> PopupMenu object from shortcut Menu Bar Manager</param>
		/// <param name="e"></param>
		private void EvroTroButtonMenu_Popup(object sender, System.EventArgs e)
		{
			// Only a PopupControl sender updates the stored width and gets clipped; the tooltip is
			// suppressed in every case.
			PopupControl pc = sender as PopupControl;
			if (pc != null)
			{
				m_EvroTroButtonWidth = pc.Bounds.Width;
				ClipEvroTroButton(pc);
			}
			m_toolTipController.SetSuperTip(m_wndEvrotroButton, null);
		}
		#endregion

		/// <summary>
		/// Empty in the caption-on-left layout. Otherwise it is the title bar minus the system
		/// buttons, cut to the caption height and trimmed on the left to start just right of the
		/// logo button.
		/// </summary>
		protected virtual System.Drawing.Rectangle CaptionableRect
		{
			get
			{
				if (CaptionOnLeft)
				{
					return Rectangle.Empty;
				}
				else
				{
					Rectangle rc = Win32.GetTitleBarRectMinusCaptionButtons(this);
					rc.Height = CaptionInClientAreaHeight;

					if (m_bEvroTroButtonEnabled)
					{
						rc.Width -= m_wndEvrotroButton.Right - rc.Left;
						rc.X = m_wndEvrotroButton.Right;
					}

					return rc;
				}
			}
		}

		/// <summary>
		/// Resize border (visual styles, caption not on left) plus the caption height for Sizable
		/// or SizableToolWindow. For example, 4 + 23 = 27 for Sizable. Other border styles add no
		/// caption height.
		/// </summary>
		protected virtual int CaptionInClientAreaHeight
		{
			get
			{
				int height = 0;

				if (!CaptionOnLeft && Application.RenderWithVisualStyles)
				{
					height += SystemInformation.VerticalResizeBorderThickness;
				}

				switch (FormBorderStyle)
				{
				case FormBorderStyle.SizableToolWindow:
					height += SystemInformation.ToolWindowCaptionHeight;
					break;
				case FormBorderStyle.Sizable:
					height += SystemInformation.CaptionHeight;
					break;
				}

				return height;
			}
		}

		/// <summary>
		/// Fires once after the menu closes, clears the open flag and stops itself.
		/// </summary>
		private void m_timerMenuClosed_Tick(object sender, System.EventArgs e)
		{
			m_bLogoMenuOpen = false;
			m_timerMenuClosed.Enabled = false;
		}
		/// <summary>
		/// The switch runs only when the value changes and PreMiniModeChange agrees. The window is
		/// hidden for the whole transition. The steps run in order: capture the maximize state and
		/// boxes, set the border style, taskbar visibility and glass, raise the event, set the
		/// boxes, rebuild the buttons, call the post hook, show the window, and re-maximize if
		/// needed.
		/// </summary>
		public virtual bool MiniMode
		{
			get
			{
				return m_bMiniMode;
			}
			set
			{
				if (m_bMiniMode != value && PreMiniModeChange(value))
				{
					m_bMiniMode = value;

					Visible = false;
                    
					if (m_bMiniMode)
					{
						// save these off, MUST be before setting FormBorderStyle
						// because OnFormBorderStyleChanged calls UpdateCaptionButtons()
						m_bMaximizeOnNormal = (WindowState == FormWindowState.Maximized);
						WindowState = FormWindowState.Normal;
						m_bMaximizeBoxNormal = MaximizeBox;
						m_bMinimizeBoxNormal = MinimizeBox;
					}
                    
					// The mode field is already updated, so FormBorderStyleFloating sees the new
					// mini mode through CaptionOnLeft when floating.
					FormBorderStyle = AppBarDocked ? FormBorderStyle.SizableToolWindow : FormBorderStyleFloating;
					// The form appears in the taskbar only when it is neither in mini mode nor
					// docked.
					SetShowInTaskbar(!m_bMiniMode && !AppBarDocked);

					UpdateGlassDimensions();
					OnMiniModeChange(new EventArgs()); // notify floater form of change

					// for some reason, you need to set these 2 AFTER you set the border 
					// style (thus redraw NCTOP and repos the caption buttons) . . . 
					// weird, beh
					if (m_bMiniMode)
					{
						this.MaximizeBox = false;
						this.MinimizeBox = false;
					}
					else
					{
						this.MaximizeBox = m_bMaximizeBoxNormal;
						this.MinimizeBox = m_bMinimizeBoxNormal;
					}

					UpdateCaptionButtons();
					PostMiniModeChange(m_bMiniMode);

					Visible = true;

					if (!m_bMiniMode && m_bMaximizeOnNormal)
					{
						// Layout runs before re-maximizing, and the buttons are rebuilt afterwards
						// so Restore replaces Maximize.
						PerformLayout();
                        
						WindowState = FormWindowState.Maximized;
						UpdateCaptionButtons();
						m_bMaximizeOnNormal = false;
					}
				}
			}
		}

		/// <summary>
		/// Returning false cancels a mini-mode change before any state is touched.
		/// </summary>
		protected virtual bool PreMiniModeChange(bool bNewValue)
		{
			return true;
		}
        
		protected virtual void OnMiniModeChange(EventArgs e)
		{
			if (MiniModeChange != null)
			{
				MiniModeChange(this, e);
			}
		}


		/// <summary>
		/// You can override this member to do actions after mini mode is changed.
		/// </summary>
		/// <param name="bNewValue">true if new mini state is True; false if otherwise.</param>
		protected virtual void PostMiniModeChange(bool bNewValue)
		{
		}
		#endregion

		#region Handle Non-Client Painting/Handle "Dropping"
		/// <summary>
		/// Reattaches the form to the manager each time a handle is created, including recreations
		/// triggered by style changes such as ShowInTaskbar, and refreshes the glass for the new
		/// handle.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (!DesignMode)
			{
				if (m_appBarMgr != null && m_appBarMgr.AppBar != this)
				{
					m_appBarMgr.AppBar = this;
				}
				UpdateGlassDimensions();
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// The form detaches itself only if it is still the manager's current bar.
			if (!DesignMode && m_appBarMgr != null && m_appBarMgr.AppBar == this)
			{
				m_appBarMgr.AppBar = null;
			}
			base.OnHandleDestroyed(e);
		}

		#endregion
		#region Closing/Closing Helpers
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			// Runs only when no handler cancelled the close. Once the manager is disposed and
			// nulled, EdgeRightNow reports Unknown and Edge reports Float, so the form behaves as
			// undocked from then on.
			if (!e.Cancel)
			{
				Hide();

				if (m_appBarMgr != null)
				{
					m_appBarMgr.EdgeChanged -= new EdgeChangedEventHandler(AppBarMgr_EdgeChanged);
					m_appBarMgr.BeforeEdgeChanged -= new BeforeEdgeChangedEventHandler(AppBarMgr_BeforeEdgeChanged);
					m_appBarMgr.ProposedEdgeChanged -= new BeforeEdgeChangedEventHandler(AppBarMgr_ProposedEdgeChanged);
					m_appBarMgr.Dispose();
					m_appBarMgr = null;
				}
			}
		}
		#endregion
		#region Helper Methods/Properties/Event Handlers

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);

			// Redraws at once so the new title appears in the custom caption.
			if (!DesignMode)
			{
				DrawCaption();
			}
		}

		/// <summary>
		/// True when docked Top or Bottom, or when floating in mini mode. Left, Right and Unknown
		/// give false.
		/// </summary>
		protected bool CaptionOnLeft
		{
			get
			{
				bool bVertical = false;

				switch (EdgeRightNow)
				{
				case AppBarManager.AppBarEdge.Top:
				case AppBarManager.AppBarEdge.Bottom:
					bVertical = true;
					break;
				case AppBarManager.AppBarEdge.Float:
					bVertical = m_bMiniMode;
					break;
				}
				return bVertical;
			}
		}

		// delegate up to the appbar manager, if not exist (in design mode) then return Unknown
		public AppBarManager.AppBarEdge EdgeRightNow
		{
			get
			{
				if (m_appBarMgr != null)
				{
					return m_appBarMgr.EdgeRightNow;
				}
				return AppBarManager.AppBarEdge.Unknown;
			}
		}

		// delegate up to the appbar manager, if not exist (in design mode) then return Float
		public AppBarManager.AppBarEdge Edge
		{
			get
			{
				if (m_appBarMgr != null)
				{
					return m_appBarMgr.Edge;
				}
				return AppBarManager.AppBarEdge.Float;
			}
			set
			{
				// Without a manager, or with an unchanged value, the set is ignored.
				if (m_appBarMgr != null && m_appBarMgr.Edge != value)
				{
					m_appBarMgr.Edge = value;
				}
			}
		}

		// delegate up to the appbar manager, if not exist (in design mode) then return AllowFloat
		public AppBarManager.AppBarEdges AppBarEdgesAllowed
		{
			get
			{
				if (!DesignMode && m_appBarMgr != null)
				{
					return m_appBarMgr.AppBarEdgesAllowed;
				}
				return AppBarManager.AppBarEdges.AllowFloat;
			}
			set
			{
				// Ignored in the designer; the getter then reports AllowFloat.
				if (!DesignMode && m_appBarMgr != null)
				{
					m_appBarMgr.AppBarEdgesAllowed = value;
				}
			}
		}

		public System.Windows.Forms.Form Form
		{
			get
			{
				return this;
			}
		}
		#endregion
		#region Respond to AppBarManager
		private void AppBarMgr_EdgeChanged(object sender, EdgeChangedEventArgs e)
		{
			OnEdgeChanged(e);
		}

		private void AppBarMgr_BeforeEdgeChanged(object sender, BeforeEdgeChangedEventArgs e)
		{
			OnBeforeEdgeChanged(e);
		}

		protected virtual void OnBeforeEdgeChanged(BeforeEdgeChangedEventArgs e)
		{
			// Mini mode is recorded only on the move from Float to an edge.
			if (e.NewEdge != AppBarManager.AppBarEdge.Float && e.OldEdge == AppBarManager.AppBarEdge.Float)
			{
				m_bWasMiniMode = MiniMode;
			}

			if (BeforeEdgeChanged != null)
				BeforeEdgeChanged(this, e);
		}

		protected virtual void OnEdgeChanged(EdgeChangedEventArgs e)
		{
			// Buttons and glass are rebuilt before subscribers are told, so handlers see the final
			// layout.
			UpdateCaptionButtons();
			UpdateGlassDimensions();

			if (EdgeChanged != null)
				EdgeChanged(this, e);
		}
		#endregion
		#region IAppBar members

		public virtual int MinHeightDockedTopBottom
		{
			get
			{
				return m_nMinHeightDockedTopBottom;
			}
		}

		public virtual int MaxHeightDockedTopBottom
		{
			get
			{
				return m_nMaxHeightDockedTopBottom;
			}
		}

		public virtual int MinWidthDockedLeftRight
		{
			get
			{
				return m_nMinWidthDockedLeftRight;
			}
		}

		public virtual int MaxWidthDockedLeftRight
		{
			get
			{
				return m_nMaxWidthDockedLeftRight;
			}
		}

		public virtual FormBorderStyle FormBorderStyleFloating
		{
			get
			{
				// Floating with a normal caption uses a sizable frame; the caption-on-left layout
				// uses a sizable tool window.
				if (!CaptionOnLeft)
				{
					return FormBorderStyle.Sizable;
				}
				else
				{
					return FormBorderStyle.SizableToolWindow;
				}
			}
		}

		public virtual bool MaximizeBoxFloating
		{
			get
			{
				if (!CaptionOnLeft)
				{
					return true;
				}
				return false;
			}
		}

		public virtual bool MinimizeBoxFloating
		{
			get
			{
				if (!CaptionOnLeft)
				{
					return true;
				}
				return false;
			}
		}

		public virtual Size MinimumSizeFloating
		{
			get
			{
				return Size.Empty;
			}
		}

		public virtual Size MaximumSizeFloating
		{
			get
			{
				return Size.Empty;
			}
		}

		public bool AppBarDocked
		{
			get
			{
				// Any edge other than Unknown or Float counts as docked.
				switch (EdgeRightNow)
				{
				case AppBarManager.AppBarEdge.Unknown:
				case AppBarManager.AppBarEdge.Float:
					return false;
				default:
					return true;
				}
			}
		}

		/// <summary>
		/// The docked dimensions report the current size; the Save methods below are no-ops unless
		/// overridden.
		/// </summary>
		public virtual int HeightDockedTop
		{
			get
			{
				return Height;
			}
		}

		public virtual int HeightDockedBottom
		{
			get
			{
				return Height;
			}
		}

		public virtual int WidthDockedLeft
		{
			get
			{
				return Width;
			}
		}

		public virtual int WidthDockedRight
		{
			get
			{
				return Width;
			}
		}

		/// <summary>
		/// Reports the form as foreground based on the non-client activation flag.
		/// </summary>
		private bool IsForegroundApp
		{
			get
			{
				return m_bNCActivated;
			}
		}

		public virtual bool GlassEnabled
		{
			get
			{
				return Win32.IsDWMCompositionEnabled;
			}
		}

		public virtual void SaveHeightDockedTop(int n)
		{
			// make your default derived implementation do whatever
			// you'd like it to do with the value n when Close is called
		}

		public virtual void SaveHeightDockedBottom(int n)
		{
			// make your default derived implementation do whatever
			// you'd like it to do with the value n when Close is called
		}

		public virtual void SaveWidthDockedLeft(int n)
		{
			// make your default derived implementation do whatever
			// you'd like it to do with the value n when Close is called
		}

		public virtual void SaveWidthDockedRight(int n)
		{
			// make your default derived implementation do whatever
			// you'd like it to do with the value n when Close is called
		}

		public void SetShowInTaskbar(bool b)
		{
			// Styles are refreshed only when the value actually changes.
			if (ShowInTaskbar != b)
			{
				ShowInTaskbar = b;
				UpdateStyles();
			}
		}

		/// <summary>
		/// Invoked on a double-click of the logo button; empty unless overridden.
		/// </summary>
		public virtual void PCMClose()
		{
		}
		#endregion
		#region Activation

		/// <summary>
		/// Reads WS_EX_TOPMOST straight from the window's extended style rather than from the
		/// form's TopMost property.
		/// </summary>
		protected bool TopmostViaWin32
		{
			get
			{
				return (Win32.GetExStyle(Handle) & Win32.WindowExStyles.WS_EX_TOPMOST) ==
					Win32.WindowExStyles.WS_EX_TOPMOST;
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			// The logo tip is attached only while the form is active and detached on deactivation.
			m_toolTipController.SetSuperTip(m_wndEvrotroButton, m_SuperToolTip);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			m_toolTipController.SetSuperTip(m_wndEvrotroButton, null);
		}

		#endregion

		#region NC Helper Class
		/// <summary>
		/// Helper class used to erase the window decorations.
		/// </summary>
		private class NCPaintHelper : IDisposable
		{
			/// <summary>
			/// Height of the caption band that GenerateNewRegion subtracts.
			/// </summary>
			private int m_nCaptionHeight = 0;

			// for regular message (HRGN given to us in WM_NCPAINT)
			private IntPtr m_hRgnIn = IntPtr.Zero;

			// for intercepting WM_NCPAINT and modifying the HRGN we are given
			private IntPtr m_hRgnCaption = IntPtr.Zero;
			/// <summary>
			/// Regions created and freed by this helper. The incoming region m_hRgnIn belongs to
			/// the message and is never deleted here.
			/// </summary>
			private IntPtr m_hRgnNew = IntPtr.Zero;
			private IntPtr m_hWnd = IntPtr.Zero;

			public NCPaintHelper()
			{
			} // constructor overload #0

			public NCPaintHelper(IntPtr hWnd, IntPtr hRgn, int nCaptionHeight)
			{
				m_hRgnIn = hRgn;
				m_hWnd = hWnd;
				m_nCaptionHeight = nCaptionHeight;
			} // constructor overload #1

			/// <summary>
			/// if m_hRgnCaption null, return new Rgn.MustBeEmpty and store it for DeleteObject
			/// </summary>
			/// <returns></returns>
			public IntPtr GenerateEmptyRegion()
			{
				// free any previously created region
				if (m_hRgnCaption != IntPtr.Zero)
				{
					Win32.DeleteObject(m_hRgnCaption);
					m_hRgnCaption = IntPtr.Zero;
				}

				if (m_hRgnNew != IntPtr.Zero)
				{
					Win32.DeleteObject(m_hRgnNew);
					m_hRgnNew = IntPtr.Zero;
				}

				// An empty rectangle region, passed as WParam so the default handler paints
				// nothing.
				Win32.RECT rc = new Win32.RECT();
				rc.Rectangle = Rectangle.Empty;
				m_hRgnNew = Win32.CreateRectRgnIndirect(ref rc);

				return m_hRgnNew;
			} // GenerateEmptyRegion

			/// <summary>
			/// takes the WM_NCPAINT window region and remove a smaller region comprising
			/// the title bar and subtracts it from the WM_NCPAINT Rgn.  we then erase only
			/// that resulting Rgn.
			/// </summary>
			/// <returns>HRGN of a Win32  region to remove when drawing the border</returns>
			public IntPtr GenerateNewRegion()
			{
				// free any previously created region
				if (m_hRgnCaption != IntPtr.Zero)
				{
					Win32.DeleteObject(m_hRgnCaption);
					m_hRgnCaption = IntPtr.Zero;
				}

				if (m_hRgnNew != IntPtr.Zero)
				{
					Win32.DeleteObject(m_hRgnNew);
					m_hRgnNew = IntPtr.Zero;
				}

				IntPtr hRgn = IntPtr.Zero;

				// Returns IntPtr.Zero when the window is gone or the caption does not intersect
				// the update region. WndProc then keeps the original WParam.
				if (Win32.IsWindow(m_hWnd))
				{
					Win32.RECT rcClient;
					Win32.RECT rcCaption = new Win32.RECT();
					Win32.POINT ptWindowTopLeft = new Win32.POINT();
					Win32.POINT ptClientTopLeft = new Win32.POINT();

					Win32.GetClientRect(m_hWnd, out rcClient);

					// GetClientRect always starts at (0,0), so this is the client origin.
					// ClientToScreen turns it into the caption band's screen top-left, e.g.
					// (108,131), and a 284-wide, 27-high band then ends at (392,158).
					ptWindowTopLeft.x = rcClient.left;
					ptWindowTopLeft.y = rcClient.top;
					ptClientTopLeft.x = ptWindowTopLeft.x;
					ptClientTopLeft.y = ptWindowTopLeft.y;

					Win32.ClientToScreen(m_hWnd, ref ptClientTopLeft);

					rcCaption.top = ptClientTopLeft.y;
					rcCaption.bottom = rcCaption.top + m_nCaptionHeight;
					rcCaption.left = ptClientTopLeft.x;
					rcCaption.right = rcCaption.left + rcClient.right - rcClient.left;

					// it paints this region in from the NCPAINT always
					if (m_hRgnIn == (System.IntPtr)1 ||
						Win32.RectInRegion(m_hRgnIn, ref rcCaption))
					{
						m_hRgnCaption = Win32.CreateRectRgnIndirect(ref rcCaption);
						m_hRgnNew = Win32.CreateRectRgnIndirect(ref rcCaption);

						// A real region gets the caption subtracted directly. WParam 1 stands for
						// the whole window, so a temporary window-rectangle region is built, used
						// and deleted.
						if (m_hRgnIn != (System.IntPtr)1)
						{
							Win32.CombineRgn(m_hRgnNew, m_hRgnIn, m_hRgnCaption,
								Win32.RegionCombineMode.RGN_DIFF);
						}
						else
						{
							Win32.RECT rcWindow;
							Win32.GetWindowRect(m_hWnd, out rcWindow);
							IntPtr rgnNCPAINT = Win32.CreateRectRgnIndirect(ref rcWindow);

							Win32.CombineRgn(m_hRgnNew, rgnNCPAINT, m_hRgnCaption,
								Win32.RegionCombineMode.RGN_DIFF);

							Win32.DeleteObject(rgnNCPAINT);
						}

						hRgn = m_hRgnNew;
					}
				}
				return hRgn; // IntPtr.Zero == Error code;
			} // GenerateNewRegion

			/// <summary>
			/// Frees only regions this helper created and drops the borrowed handles without
			/// deleting them.
			/// </summary>
			public void Dispose()
			{
				// free any previously created region
				if (m_hRgnCaption != IntPtr.Zero)
				{
					Win32.DeleteObject(m_hRgnCaption);
					m_hRgnCaption = IntPtr.Zero;
				}

				if (m_hRgnNew != IntPtr.Zero)
				{
					Win32.DeleteObject(m_hRgnNew);
					m_hRgnNew = IntPtr.Zero;
				}

				m_hRgnIn = IntPtr.Zero;
				m_hWnd = IntPtr.Zero;
			} // Dispose
		}
		#endregion
	}
}
