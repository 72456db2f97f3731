/*
 * Runs the topmost frame that marks what is being shared, plus a splash form that prepares
 * startup. The sharing form's constructor builds its controls and then hands FrameThread a
 * GuiThread wrapper, so capture code can close the form with a message or ask for a border redraw.
 * Load lays out the button and message panels; for window sharing, onSelectedApp fits the frame to
 * the target window and starts a timer that follows it. The border colour always comes from
 * drawBorderRect, which reads FrameThread.isPaused and UCBPacketHeader.lastPacketFailed while
 * holding FrameThread.mutexPaused. Splash fetches settings on a BackgroundWorker, then offers
 * updates, and reports through CloseApp whether startup must stop.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Drawing;
using System.Drawing.Drawing2D;
using ScreenshotCaptureWithMouse.UCB;
using CalleLioPresenter.UCB;
using NetworkInterface;
using CalleLioPresenter;
using ScreenshotCaptureWithMouse.utils;
using ExtendedGraphics;
using ST.PInvoke;
using ScreenshotCaptureWithMouse.ScreenCapture;
using ScreenshotCaptureWithMouse.Forms;
using CalleLioPresenter.Snap;

namespace ScreenshotCaptureWithMouse
{
    public class sswithMouseForm : Form
    {
        private ImageProcessingSafe imgPro;
        /// <summary>
        /// Border colours picked in drawBorderRect: green while paused, yellow when the last packet
        /// failed, red while frames are sent normally; green also fills the message bar rim.
        /// </summary>
        private Color ColorEvroTroGreen = Color.FromArgb(4, 207, 148);
        private Color ColorEvroTroRed = Color.FromArgb(255, 0, 0);
        private Color ColorEvroTroYellow = Color.FromArgb(255, 204, 0);
        private Bitmap pauseImage;
        private Bitmap playImage;
        /// <summary>
        /// Polls the shared window on the UI thread so the frame can track its closing, minimising
        /// and resizing.
        /// </summary>
        private Timer externalWindowFollowUpTimer;
        private WindowSnap currentWindowSnap;
        /// <summary>
        /// Starts true so state changes of the followed window cannot toggle sharing until the user
        /// has pressed start; a user pause sets it back to true.
        /// </summary>
        bool bIngoreWinowStateChange = true;
        /// <summary>
        /// Drag state for the caption bar; _start_point holds the press position inside the bar, so
        /// the grabbed point stays under the cursor while moving.
        /// </summary>
        private bool _dragging = false;
        private Point _start_point = new Point(0, 0);

        private System.ComponentModel.IContainer components;
        private PictureBox ssWithMouseViewer;
        private Panel sharingControlPanel;
        private Button SharingStartPauseButton;
        private Button SharingStopButton;
        private Button appToFrontButton;
        private Panel captionBarPanel;
        private Label messageBarlabel;
        private Panel messageBarPanel;

        /// <summary>
        /// selectedApp may be null except for window sharing, where onSelectedApp and OnPaint
        /// dereference it; InitializeComponent must run before LaunchSharing because the callbacks
        /// given there touch the controls.
        /// </summary>
        public sswithMouseForm(WindowSnap selectedApp = null)
        {
            CaptureScreen.EvrotroLogo = Properties.Resources.EvroTro120;

            imgPro = new ImageProcessingSafe();

            externalWindowFollowUpTimer = new Timer();
            // A 1 ms interval asks for a tick as often as possible; a Windows Forms timer is
            // bounded by the system timer resolution and by the message loop.
            externalWindowFollowUpTimer.Interval = 1;
            externalWindowFollowUpTimer.Tick += new EventHandler(OnExternalWindowFollowUpTimer);

            Icon = ScreenshotCaptureWithMouse.Properties.Resources.presenterIcon;

            // The callback is process-wide and accepts a server certificate only when there are no
            // SSL policy errors at all.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;

            currentWindowSnap = selectedApp;
            InitializeComponent();
            LaunchSharing();
        }

        private void LaunchSharing()
        {
            // FormClose routes capture failures to ShowErrorAndClose and FrameSendStatusChange
            // routes send-status changes to a border redraw.
            FrameThread.LaunchSharing(
                new GuiThread(this)
                {
                    FormClose = new GuiThread.DelagateFormClose(ShowErrorAndClose),
                    FrameSendStatusChange = new GuiThread.DelegateFrameSendStatusChange(FrameSendStatusChange),
                });
            // A user-drawn rectangle is shared without the logo overlay.
            if (UCBCommands.sharingType == UCBCommands.SharingType.rect)
            {
                CaptureScreen.bShowEvrotroLogo = false; 
            }
        }

        #region Event handling

        private void sswithMouseForm_Load(object sender, EventArgs e)
        {
            // Starting size is half the primary working area; onSelectedApp and OnPaint later
            // replace it for window and desktop sharing.
            Width = Screen.PrimaryScreen.WorkingArea.Width / 2;
            Height = Screen.PrimaryScreen.WorkingArea.Height / 2;

            // put the desktop title bar here so that other frames appears on top of this
            USER32.SetWindowText(Handle, "STPresenter");

            // center the control panel
            sharingControlPanel.Location = new Point(Width / 2 - sharingControlPanel.Width / 2, -5);

            // Without Endo the app-to-front button is hidden; the panel shrinks by 18 px and each
            // remaining button moves 9 px left, half of that width.
            if (!UCBCommands.IsEndo)
            {
                appToFrontButton.Hide();
                sharingControlPanel.AutoSize = false;
                sharingControlPanel.Width -= 18;
                SharingStartPauseButton.Location = new Point(SharingStartPauseButton.Location.X - 9, SharingStartPauseButton.Location.Y);
                SharingStopButton.Location = new Point(SharingStopButton.Location.X - 9, SharingStopButton.Location.Y);
            }

            pauseImage = Properties.Resources.pause;
            playImage = Properties.Resources.start;
            
            if (UCBCommands.sharingType == UCBCommands.SharingType.window)
            {
                onSelectedApp();
            }

            // The bar is sized from the autosized width of the paused text before AutoSize is
            // turned off below.
            messageBarlabel.Text = Properties.LocalizableStrings.SharingPaused;
            messageBarlabel.ForeColor = Color.FromArgb(1, 0, 0);
            int messageWidth = messageBarlabel.Size.Width;

            int plusWidth;
            // Width adds a 50 px margin, capped at 745: a 115 px label gives 165, an 800 px label
            // gives 745; height likewise adds 50, so 24 becomes 74.
            if (messageWidth > 690)
            {
                plusWidth = 745;
            }
            else
            {
                plusWidth = messageWidth + 50;
            }

            Size s = new Size(plusWidth, messageBarlabel.Size.Height + 50);

            // The label is clipped to a rounded shape, and the panel gets a rounded region 8 px
            // larger, so with the label placed at (4, 4) a 4 px green rim shows around it.
            GraphicsPath rr = RoundedRectangle.Create(0, 0, s.Width, s.Height);
            messageBarlabel.Region = new Region(rr);
            messageBarlabel.Size = s;
            messageBarlabel.AutoSize = false;

            messageBarPanel.BackColor = ColorEvroTroGreen;

            // border control panel
            GraphicsPath rr2 = RoundedRectangle.Create(0, 0, s.Width + 8, s.Height + 8);
            s = new Size(messageBarlabel.Size.Width + 8, messageBarlabel.Size.Height + 8);
            messageBarPanel.Size = s;
            messageBarPanel.Region = new Region(rr2);
            
            messageBarlabel.Top = 4;
            messageBarlabel.Left = 4;
            messageBarPanel.Location = new Point(Width / 2 - messageBarPanel.Width / 2, sharingControlPanel.Bottom);

            messageBarPanel.BackColor = ColorEvroTroGreen;
            messageBarPanel.Hide();
            
            captionBarPanel.Width = this.Width;
            captionBarPanel.Top = 0;
            captionBarPanel.Left = 0;
            // The caption bar stays hidden unless OnPaint shows it for rectangle sharing, where it
            // is the drag handle.
            captionBarPanel.Hide();

            // The bar ends visible with the paused text until DoStartPauseSharing starts sharing
            // and hides it.
            messageBarPanel.Show();
            messageBarPanel.BackColor = ColorEvroTroGreen;
            drawBorderRect();
        }

        #region on selected app

        #region private methods

        /// <summary>
        /// Shares the selected window: passes its handle to FrameThread, fits the frame to the
        /// window rectangle, marks capturing and starts following it.
        /// </summary>
        private void onSelectedApp()
        {
            FrameThread.HwndAppSharing = currentWindowSnap.hWnd;
            USER32.RECT boundsRect = new USER32.RECT();
            USER32.GetWindowRect(currentWindowSnap.Handle, out boundsRect);
            // A zero-width rectangle ends the application, since there is nothing to frame.
            if (boundsRect.left - boundsRect.right == 0)
            {
                Application.Exit();
            }
            Width = boundsRect.Width;
            Height = boundsRect.Height;

            Location = currentWindowSnap.Location;
            FrameThread.isCapturing = true;
            // The play image offers start; the first press goes through DoStartPauseSharing and
            // clears bIngoreWinowStateChange.
            SharingStartPauseButton.Image = playImage;
            SharingStartPauseButton.Enabled = true;

            // Init records the starting window state that the timer compares against.
            FollowExternalWindow.Init(currentWindowSnap.Handle);
            Invalidate();
            externalWindowFollowUpTimer.Start();
        }

        /// <summary>
        /// Each tick takes a fresh snapshot: failure means the window is gone and the session
        /// closes; a state change toggles sharing once the user has started; a size change only
        /// repaints, and OnPaint then refits the frame.
        /// </summary>
        private void OnExternalWindowFollowUpTimer(object sender, EventArgs e)
        {
            if (FollowExternalWindow.takeSnapShot())
            {
                if (FollowExternalWindow.IsWindowsStateChnage())
                {
                    if (!bIngoreWinowStateChange)
                    {
                        // With UserAction false a pause shows the resume-minimized text and leaves
                        // the ignore flag unchanged.
                        DoStartPauseSharing();
                    }
                }
                else if (FollowExternalWindow.IsWindowSizeChanged())
                {
                    Invalidate();
                }
                // The snapshot is saved after comparing, so each tick compares against the
                // previous one.
                FollowExternalWindow.saveSanpShot();
            }
            else
            {
                externalWindowFollowUpTimer.Stop();
                Log.WriteLine("ERROR: Capture Application Closed");
                ShowErrorAndClose(Properties.LocalizableStrings.CloseMessage);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// The base handler runs first; after that, activation messages reassert TopMost, and a DPI
        /// change updates the capture scale until FrameThread.closingApp is set.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            # region Intercept Windows Messages
            const int WM_NCACTIVATE = 0x86;
            const int WM_ACTIVATEAPP = 0x1c;
            const int WM_ACTIVATE = 6;
            const int WM_DPICHANGED = 0x02E0;
            base.WndProc(ref m);

            if (!FrameThread.closingApp)
            {
                if (m.Msg == WM_NCACTIVATE || m.Msg == WM_ACTIVATEAPP || m.Msg == WM_ACTIVATE)
                {
                    TopMost = true;
                }
                else if (m.Msg == WM_DPICHANGED)
                {
                    IntPtr wParam = m.WParam;
                    // WM_DPICHANGED packs X DPI in the low word and Y DPI in the high word: wParam
                    // 0x00900090 gives x=144 and y=144.
                    int screenResolutionX = (short)(int)wParam;
                    int screenResolutionY = (short)((int)wParam >> 16);
                    ScreenCapture.CaptureScreen.DPIX = screenResolutionX;
                    ScreenCapture.CaptureScreen.DPIY = screenResolutionY;
                    Log.WriteLine("Screen DPI was changed to x=" + screenResolutionX + " y=" + screenResolutionY);
                }
            }

            #endregion
        }

        /// <summary>
        /// Shows Splash modally and returns true when startup must end, either after an error or
        /// after an update choice.
        /// </summary>
        private static bool RunSplash()
        {
            ScreenshotCaptureWithMouse.Forms.Splash splashForm = new Forms.Splash();
            splashForm.ShowDialog();

            return (splashForm.CloseApp);
        }


        /// <summary>
        /// Paints on the window DC, which includes the non-client area; an 8 px pen is centred on
        /// its path, so the rect case uses offset 4 and size minus 8: a width of 800 draws at
        /// 4..796 and the stroke covers 0..800.
        /// </summary>
        private void drawBorderRect()
        {
            try
            {
                // Holding the mutex keeps isPaused from changing while the colour is chosen and
                // drawn.
                FrameThread.mutexPaused.WaitOne();
                IntPtr hdc = USER32.GetWindowDC(Handle);
                if (hdc != IntPtr.Zero)
                {
                    using (Graphics gr = Graphics.FromHdc(hdc))
                    {
                        Color borderColor;
                        if (FrameThread.isPaused)
                        {
                            borderColor = ColorEvroTroGreen;
                        }
                        else if (UCBPacketHeader.lastPacketFailed == true)
                        {
                            borderColor = ColorEvroTroYellow;
                        }
                        else
                        {
                            borderColor = ColorEvroTroRed;
                        }
                        using (Pen _thickPen = new Pen(borderColor, 8f))
                        {
                            if (UCBCommands.sharingType == UCBCommands.SharingType.rect)
                            {
                                gr.DrawRectangle(_thickPen, 4, 4, Width - 8, Height - 8);
                            }
                            else if (UCBCommands.sharingType == UCBCommands.SharingType.window)
                            {
                                // snap shot of the application window has EXTRA 4 pixles
                                gr.DrawRectangle(_thickPen, 2, 2, Width - 4, Height - 4);
                            }
                            else
                            {
                                gr.DrawRectangle(_thickPen, 0, 0, Width, Height);
                            }
                        }
                        // The caption bar is recoloured to match the border, so it reads as part
                        // of the frame.
                        captionBarPanel.BackColor = borderColor;
                    }
                }
                USER32.ReleaseDC(Handle, hdc);

                FrameThread.mutexPaused.ReleaseMutex();
            }
            catch (Exception ex)
            {
                Log.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Reapplies the frame style on every paint; a black viewer combined with TransparencyKey
        /// black makes the client area see-through, so the shared content shows through the frame.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Text = String.Empty;
            ControlBox = false;
            TopMost = true;

            switch (UCBCommands.sharingType)
            {
                case UCBCommands.SharingType.desktop:
                    {
                        FormBorderStyle = FormBorderStyle.Fixed3D;
                        // Desktop sharing maximises the frame over the screen with a 3D border.
                        WindowState = FormWindowState.Maximized;
                        ssWithMouseViewer.BackColor = Color.Black;
                        TransparencyKey = Color.Black;
                        break;
                    }
                case UCBCommands.SharingType.window:
                    {
                        ssWithMouseViewer.BackColor = Color.Black;
                        TransparencyKey = Color.Black;
                        break;
                    }
                case UCBCommands.SharingType.rect:
                    {
                        // A rectangle gets a resizable tool-window border plus the caption bar for
                        // moving it (set once: under Mono each set, even of the same style, shrinks
                        // the form by its border).
                        if (FormBorderStyle != FormBorderStyle.SizableToolWindow)
                            FormBorderStyle = FormBorderStyle.SizableToolWindow;
                        ssWithMouseViewer.BackColor = Color.Black;
                        TransparencyKey = Color.Black;
                        captionBarPanel.Show();
                        break;
                    }
            }
            if (FrameThread.isCapturing)
            {
                switch (UCBCommands.sharingType)
                {
                    case UCBCommands.SharingType.window:
                        {
                            USER32.RECT boundsRect = new USER32.RECT();
                            USER32.GetWindowRect(currentWindowSnap.Handle, out boundsRect);

                            // The frame snaps to the target window only when its top-left corner
                            // is on screen; negative coordinates, such as a window pushed past the
                            // left screen edge, leave the frame where it is.
                            if (boundsRect.top >= 0 && boundsRect.left >= 0)
                            {
                                Location = new System.Drawing.Point(boundsRect.left, boundsRect.top);
                                // Changing Location or Size here raises Resize, which recentres
                                // the panels and redraws the border.
                                Size = new Size(boundsRect.right - boundsRect.left, boundsRect.bottom - boundsRect.top);
                            }
                            else
                            {
                                boundsRect.top = 0;
                                boundsRect.left = 0;
                            }
                            break;
                        }
                    case UCBCommands.SharingType.desktop:
                        {
                            SharingStartPauseButton.Image = pauseImage;
                            // The virtual screen spans all monitors, so desktop sharing covers
                            // every display.
                            Size = new System.Drawing.Size(SystemInformation.VirtualScreen.Width,
                                                            SystemInformation.VirtualScreen.Height);
                            break;
                        }
                }
            }

            // put the desktop title bar here so that other frames appears ontop of this
            USER32.SetWindowText(Handle, "STPresenter");

            // For window sharing the border is redrawn on every paint, and so after each refit to
            // the target.
            if (UCBCommands.sharingType == UCBCommands.SharingType.window)
            {
                drawBorderRect();
            }
        }

        /// <summary>
        /// KeyPreview is set, so these keys reach the form even when a button has focus: S starts
        /// desktop capture, C clears the viewer, E closes.
        /// </summary>
        private void sswithMouseForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.S)
            {
                FrameThread.StartDesktopCapturing();
            }
            else if (e.KeyData == Keys.C)
            {
                ClearViewer();
            }
            else if (e.KeyData == Keys.E)
            {
                Close();
            }
        }

        private void ClearViewer()
        {
            ssWithMouseViewer.Image = null;
        }

        private void SharingStartPauseButton_Click(object sender, EventArgs e)
        {
            DoStartPauseSharing(true);
        }

        /// <summary>
        /// Starts or resumes when paused or not yet capturing, and otherwise pauses; UserAction
        /// separates a button press from a state change of the followed window.
        /// </summary>
        private void DoStartPauseSharing(bool UserAction = false)
        {
            if (FrameThread.isPaused || !FrameThread.isCapturing)
            {
                messageBarPanel.Hide();
                FrameThread.StartSharing();
                SharingStartPauseButton.Image = pauseImage;

                // Only a user start lets later minimise and restore events toggle sharing.
                if (UserAction) 
                { 
                    bIngoreWinowStateChange = false; 
                }
            }
            else
            {
                FrameThread.PauseSharing();
                SharingStartPauseButton.Image = playImage;
                if (UserAction)
                {
                    messageBarlabel.Text = Properties.LocalizableStrings.SharingPaused;
                    bIngoreWinowStateChange = true;
                }
                else { 
                    messageBarlabel.Text = Properties.LocalizableStrings.ResumeMinimizedWindow;                
                }

                messageBarPanel.Show();
            }

            // For window sharing, the invalidate refits the frame; the border is then redrawn so
            // its colour follows the new pause state.
            if (UCBCommands.sharingType == UCBCommands.SharingType.window)
            {
                Invalidate();
            }

            drawBorderRect();
        }

        /// <summary>
        /// Sharing is stopped before the form is hidden and the application ends.
        /// </summary>
        private void DoStopSharing()
        {
            FrameThread.StopSharing();
            //close the application
            Hide();
            Application.Exit();
        }
        
        private void SharingStopButton_Click(Object sender, EventArgs e)
        {
            DoStopSharing();
        }

        private void borderPanel_MouseDown(object sender, MouseEventArgs e)
        {
            _dragging = true;
            _start_point = new Point(e.X, e.Y);
            Cursor = System.Windows.Forms.Cursors.NoMove2D;
        }

        private void borderPanel_MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
            Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// With the caption bar at the client origin, its mouse coordinates equal the form's client
        /// coordinates, so subtracting the press offset moves the form with the cursor.
        /// </summary>
        private void borderPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (_dragging)
            {
                Point p = PointToScreen(e.Location);
                Location = new Point(p.X - this._start_point.X, p.Y - this._start_point.Y);
            }
        }

        /// <summary>
        /// Keeps the button panel centred and 5 px above the top; the caption bar spans the width
        /// and is 10 px shorter than the panel, 44 giving 34.
        /// </summary>
        private void sswithMouseForm_Resize(object sender, EventArgs e)
        {
            // center the control panel
            sharingControlPanel.Location = new Point(Width / 2 - sharingControlPanel.Width / 2, -5);

            captionBarPanel.Width = this.Width;
            captionBarPanel.Height = sharingControlPanel.Height - 10;
            drawBorderRect();
        }

        #endregion

        private void appToFront_Click(object sender, EventArgs e)
        {
            EnumMainWindows.ShowEndo();
        }

        /// <summary>
        /// The colour is recomputed in drawBorderRect from the shared pause and packet-failure
        /// state.
        /// </summary>
        private void FrameSendStatusChange(bool fail)
        {
            drawBorderRect();
        }

        /// <summary>
        /// The timer stops first so no tick runs while the modal box pumps messages; closingApp
        /// stops WndProc from reasserting TopMost during the box.
        /// </summary>
        private void ShowErrorAndClose(string message)
        {
            if (externalWindowFollowUpTimer.Enabled)
            {
                externalWindowFollowUpTimer.Stop();
            }
            FrameThread.closingApp = true;
            MessageBox.Show(this, message);
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Index 0 of Controls is front-most in z-order, so the button panel sits above the message
        /// bar and the caption bar, and the docked viewer sits behind them all.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(sswithMouseForm));
            messageBarPanel = new Panel();
            messageBarlabel = new Label();
            sharingControlPanel = new Panel();
            appToFrontButton = new Button();
            SharingStopButton = new Button();
            SharingStartPauseButton = new Button();
            captionBarPanel = new Panel();
            ssWithMouseViewer = new PictureBox();
            messageBarPanel.SuspendLayout();
            sharingControlPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ssWithMouseViewer).BeginInit();
            SuspendLayout();
            // 
            // messageBarPanel
            // 
            messageBarPanel.Anchor = AnchorStyles.Top;
            messageBarPanel.AutoSize = true;
            messageBarPanel.Controls.Add(messageBarlabel);
            messageBarPanel.ForeColor = SystemColors.InactiveCaptionText;
            messageBarPanel.Location = new Point(247, 53);
            messageBarPanel.Name = "messageBarPanel";
            messageBarPanel.Size = new Size(224, 44);
            messageBarPanel.TabIndex = 9;
            // 
            // messageBarlabel
            // 
            messageBarlabel.AutoSize = true;
            messageBarlabel.BackColor = SystemColors.Control;
            messageBarlabel.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            messageBarlabel.Location = new Point(54, 9);
            messageBarlabel.Name = "messageBarlabel";
            messageBarlabel.Size = new Size(115, 24);
            messageBarlabel.TabIndex = 0;
            messageBarlabel.Text = "MessageBar";
            messageBarlabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // sharingControlPanel
            // 
            sharingControlPanel.Anchor = AnchorStyles.None;
            sharingControlPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            sharingControlPanel.Controls.Add(appToFrontButton);
            sharingControlPanel.Controls.Add(SharingStopButton);
            sharingControlPanel.Controls.Add(SharingStartPauseButton);
            sharingControlPanel.Location = new Point(314, 3);
            sharingControlPanel.Name = "sharingControlPanel";
            sharingControlPanel.Size = new Size(112, 44);
            sharingControlPanel.TabIndex = 6;
            // 
            // appToFrontButton
            // 
            appToFrontButton.BackColor = Color.Transparent;
            appToFrontButton.FlatStyle = FlatStyle.Flat;
            appToFrontButton.ForeColor = Color.Transparent;
            appToFrontButton.Image = Properties.Resources.client;
            appToFrontButton.Location = new Point(1, 4);
            appToFrontButton.Name = "appToFrontButton";
            appToFrontButton.Size = new Size(36, 36);
            appToFrontButton.TabIndex = 8;
            appToFrontButton.UseVisualStyleBackColor = false;
            appToFrontButton.Click += new EventHandler(appToFront_Click);
            // 
            // SharingStopButton
            // 
            SharingStopButton.Anchor = AnchorStyles.None;
            SharingStopButton.BackColor = Color.Transparent;
            SharingStopButton.FlatStyle = FlatStyle.Flat;
            SharingStopButton.ForeColor = Color.Transparent;
            SharingStopButton.Image = Properties.Resources.stop;
            SharingStopButton.Location = new Point(73, 4);
            SharingStopButton.Name = "SharingStopButton";
            SharingStopButton.Size = new Size(36, 36);
            SharingStopButton.TabIndex = 4;
            SharingStopButton.UseVisualStyleBackColor = false;
            SharingStopButton.Click += new EventHandler(SharingStopButton_Click);
            // 
            // SharingStartPauseButton
            // 
            SharingStartPauseButton.Anchor = AnchorStyles.None;
            SharingStartPauseButton.BackColor = Color.Transparent;
            SharingStartPauseButton.FlatStyle = FlatStyle.Flat;
            SharingStartPauseButton.ForeColor = Color.Transparent;
            SharingStartPauseButton.Image = Properties.Resources.start;
            SharingStartPauseButton.Location = new Point(37, 4);
            SharingStartPauseButton.Name = "SharingStartButton";
            SharingStartPauseButton.Size = new Size(36, 36);
            SharingStartPauseButton.TabIndex = 2;
            SharingStartPauseButton.UseVisualStyleBackColor = false;
            SharingStartPauseButton.Click += new EventHandler(SharingStartPauseButton_Click);
            // 
            // captionBarPanel
            // 
            captionBarPanel.BackColor = Color.Red;
            captionBarPanel.Location = new Point(0, 3);
            captionBarPanel.Name = "captionBarPanel";
            captionBarPanel.Size = new Size(758, 44);
            captionBarPanel.TabIndex = 10;
            captionBarPanel.MouseDown += new MouseEventHandler(borderPanel_MouseDown);
            captionBarPanel.MouseMove += new MouseEventHandler(borderPanel_MouseMove);
            captionBarPanel.MouseUp += new MouseEventHandler(borderPanel_MouseUp);
            // 
            // ssWithMouseViewer
            // 
            ssWithMouseViewer.BackColor = SystemColors.ControlText;
            ssWithMouseViewer.Dock = DockStyle.Fill;
            ssWithMouseViewer.Location = new Point(0, 0);
            ssWithMouseViewer.Name = "ssWithMouseViewer";
            ssWithMouseViewer.Size = new Size(761, 248);
            ssWithMouseViewer.TabIndex = 1;
            ssWithMouseViewer.TabStop = false;
            // 
            // sswithMouseForm
            // 
            AccessibleDescription = "ScreenshotCaptureWithMouse";
            AccessibleName = "ScreenshotCaptureWithMouse";
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(761, 248);
            ControlBox = false;
            Controls.Add(sharingControlPanel);
            Controls.Add(messageBarPanel);
            Controls.Add(captionBarPanel);
            Controls.Add(ssWithMouseViewer);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(100, 100);
            Name = "sswithMouseForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "STPresenter";
            TopMost = true;
            Load += new EventHandler(sswithMouseForm_Load);
            KeyUp += new KeyEventHandler(sswithMouseForm_KeyUp);
            Resize += new EventHandler(sswithMouseForm_Resize);
            messageBarPanel.ResumeLayout(false);
            messageBarPanel.PerformLayout();
            sharingControlPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)ssWithMouseViewer).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

namespace ScreenshotCaptureWithMouse.Forms
{
    public class Splash : Form
    {
        /// <summary>
        /// Read by RunSplash after the dialog closes; true tells the caller to end startup.
        /// </summary>
        public bool CloseApp = false;

        private System.ComponentModel.IContainer components;
        private Label labelSplash;
        private System.ComponentModel.BackgroundWorker backgroundWorkerSplash;
        private Timer timerSplash;

        /// <summary>
        /// The worker starts before the dialog is shown, and the timer appends a dot to the wait
        /// text each second until the form closes.
        /// </summary>
        public Splash()
        {
            InitializeComponent();
            labelSplash.Text = ScreenshotCaptureWithMouse.Properties.LocalizableStrings.WaitMessage;
            CenterToScreen();
            backgroundWorkerSplash.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread: reads OS and assembly info, fetches sharing settings, reports
        /// the start and checks for updates against that version; any failure is logged, shown and
        /// turns on CloseApp.
        /// </summary>
        private void backgroundWorkerSplash_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                OSInfo osInfo = new OSInfo();
                osInfo.GetInfo();

                HTTPRequestManager requestManager = new HTTPRequestManager();


                // Get Configuration Info
                requestManager.GetSharingInfo();

                // Report Version Info
                requestManager.PostPresenterStartedEvent();
                UCBCommands.GetVersionUpdateInfo(osInfo.AppAssemblyVersion);
            }
            catch (Exception ex)
            {
                Log.WriteLine(ex.ToString());
                MessageBox.Show(ex.Message);
                CloseApp = true;
            }
        }

        /// <summary>
        /// Runs on the UI thread once the work ends; an error closes at once; otherwise a required
        /// update always ends startup, whether or not the installer is run, and an optional one
        /// ends it only when accepted.
        /// </summary>
        private void backgroundWorkerSplash_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (CloseApp)
            {
                Close();
                return;
            }

            if (!UCBCommands.IsEndo)
            {
                if (UCBCommands.ucbUpdater.UpdateRequired)
                {
                    UpgradeDialogBox upgradeDialogBox = new UpgradeDialogBox(UpgradeDialogBox.Option.Required);
                    if (upgradeDialogBox.ShowDialog() != DialogResult.Cancel)
                    {
                        OSInfo osInfo = new OSInfo();
                        osInfo.RunPresenterMSI(UCBCommands.winPresenterInstallerURL);
                    }
                    CloseApp = true;
                }
                else if (UCBCommands.ucbUpdater.UpdateOptional)
                {
                    UpgradeDialogBox upgradeDialogBox = new UpgradeDialogBox(UpgradeDialogBox.Option.Optional);
                    if (upgradeDialogBox.ShowDialog() != DialogResult.Cancel)
                    {
                        OSInfo osInfo = new OSInfo();
                        osInfo.RunPresenterMSI(UCBCommands.winPresenterInstallerURL);
                        CloseApp = true;
                    }            
                }
            }
            // Closing ends the ShowDialog call in RunSplash.
            Close();
        }

        private void timerSplash_Tick(object sender, EventArgs e)
        {
            labelSplash.Text += ".";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            labelSplash = new Label();
            backgroundWorkerSplash = new System.ComponentModel.BackgroundWorker();
            timerSplash = new Timer(components);
            SuspendLayout();
            // 
            // labelSplash
            // 
            labelSplash.AutoSize = true;
            labelSplash.BackColor = Color.White;
            labelSplash.Font = new Font("Microsoft Sans Serif", 10f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            labelSplash.ForeColor = Color.FromArgb(255, 128, 0);
            labelSplash.Location = new Point(86, 410);
            labelSplash.Name = "labelSplash";
            labelSplash.Size = new Size(255, 17);
            labelSplash.TabIndex = 1;
            labelSplash.Text = "Please Wait While Presenter is Starting";
            // 
            // backgroundWorkerSplash
            // 
            backgroundWorkerSplash.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorkerSplash_DoWork);
            backgroundWorkerSplash.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundWorkerSplash_RunWorkerCompleted);
            // 
            // timerSplash
            // 
            timerSplash.Enabled = true;
            timerSplash.Interval = 1000;
            timerSplash.Tick += new EventHandler(timerSplash_Tick);
            // 
            // Splash
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = ScreenshotCaptureWithMouse.Properties.Resources.icon_for_alt_tab;
            ClientSize = new Size(428, 436);
            Controls.Add(labelSplash);
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Splash";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Splash";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
