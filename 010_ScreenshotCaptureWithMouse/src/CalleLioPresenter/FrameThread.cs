using System;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using CalleLioPresenter.UCB;
using NetworkInterface;
using ScreenshotCaptureWithMouse;
using ScreenshotCaptureWithMouse.ScreenCapture;
using ScreenshotCaptureWithMouse.UCB;
using ScreenshotCaptureWithMouse.utils;
using ST.PInvoke;

namespace CalleLioPresenter
{
    /// <summary>
    /// Captures the shared area with the cursor and sends it to the sharing server on a thread
    /// of its own, a frame every UCBCommands.frameInterval milliseconds while capturing and not
    /// paused: the desktop is the virtual screen, a region the inside of the sharing form, a
    /// window the one HwndAppSharing names (no frame while it is wholly covered). Sharing starts
    /// paused; isPaused changes only while holding mutexPaused. A frame that does not reach the
    /// server sets UCBPacketHeader.lastPacketFailed until one does, and the form hears of each
    /// change; an error answer closes the form with the server's message and ends sharing, as do
    /// StopSharing and the form going away.
    /// </summary>
    public static class FrameThread
    {
        public static IntPtr HwndAppSharing = IntPtr.Zero;
        public static bool isCapturing = false;
        public static bool isPaused = true;
        public static bool closingApp = false;
        public static Mutex mutexPaused = new Mutex();

        private static GuiThread guiThread;
        private static readonly AutoResetEvent wakeUp = new AutoResetEvent(false);

        public static void LaunchSharing(GuiThread gui)
        {
            HwndAppSharing = IntPtr.Zero;
            isCapturing = false;
            closingApp = false;
            UCBPacketHeader.lastPacketFailed = false;
            SetPaused(true);
            guiThread = gui;
            new Thread(Run) { IsBackground = true, Name = "FrameThread" }.Start(gui);
        }

        public static void StartSharing()
        {
            isCapturing = true;
            SetPaused(false);
        }

        /// <summary>
        /// Starts capturing and sending from the keyboard, as the start button does.
        /// </summary>
        public static void StartDesktopCapturing()
        {
            StartSharing();
        }

        public static void PauseSharing()
        {
            SetPaused(true);
        }

        public static void StopSharing()
        {
            isCapturing = false;
            guiThread = null;
            wakeUp.Set();
        }

        private static void SetPaused(bool paused)
        {
            mutexPaused.WaitOne();
            isPaused = paused;
            mutexPaused.ReleaseMutex();
            wakeUp.Set();
        }

        private static void Run(object state)
        {
            GuiThread gui = (GuiThread)state;
            HTTPRequestManager requestManager = new HTTPRequestManager();
            ImageProcessingSafe imageProcessing = new ImageProcessingSafe();
            TimeDiff sharingTime = new TimeDiff();
            int sequence = 0;

            while (gui == guiThread && !gui.IsClosed)
            {
                wakeUp.WaitOne(UCBCommands.frameInterval);
                if (gui != guiThread || !isCapturing || isPaused)
                {
                    continue;
                }

                try
                {
                    Rectangle bounds;
                    byte[] image;
                    using (Bitmap frame = Capture(gui, out bounds))
                    {
                        if (frame == null)
                        {
                            continue;
                        }
                        image = imageProcessing.ToJpeg(frame);
                    }

                    string response;
                    try
                    {
                        response = requestManager.SendFrame(new UCBPacketHeader(++sequence, bounds, sharingTime.GetDiffTimeNowInMilliseconds()), image);
                    }
                    catch (WebException e)
                    {
                        HTTPRequestManager.HandleWebException(e);
                        SetPacketFailed(gui, true);
                        continue;
                    }
                    SetPacketFailed(gui, false);

                    UCBFrameResponse frameResponse = new UCBFrameResponse(response);
                    if (frameResponse.IsError)
                    {
                        Log.WriteLine("ERROR: the server refused a frame: " + response);
                        guiThread = null;
                        isCapturing = false;
                        gui.CloseForm(frameResponse.exception.Message);
                    }
                }
                catch (Exception e)
                {
                    Log.WriteLine(e.ToString());
                }
            }
        }

        private static Bitmap Capture(GuiThread gui, out Rectangle bounds)
        {
            switch (UCBCommands.sharingType)
            {
                case UCBCommands.SharingType.window:
                    {
                        USER32.RECT rect;
                        if (!USER32.GetWindowRect(HwndAppSharing, out rect))
                        {
                            bounds = Rectangle.Empty;
                            return null;
                        }
                        bounds = new Rectangle(rect.left, rect.top, rect.Width, rect.Height);
                        bool startPause = false;
                        Bitmap bitmap = CaptureScreen.CaptureAppRectWithCursor(HwndAppSharing, bounds, ref startPause);
                        if (startPause && bitmap != null)
                        {
                            bitmap.Dispose();
                            return null;
                        }
                        return bitmap;
                    }
                case UCBCommands.SharingType.rect:
                    bounds = gui.GetClientScreenRectangle();
                    return CaptureScreen.CaptureRectWithCursor(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                default:
                    bounds = SystemInformation.VirtualScreen;
                    return CaptureScreen.CaptureRectWithCursor(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }

        private static void SetPacketFailed(GuiThread gui, bool failed)
        {
            if (UCBPacketHeader.lastPacketFailed != failed)
            {
                UCBPacketHeader.lastPacketFailed = failed;
                gui.SendStatusChanged(failed);
            }
        }
    }
}
