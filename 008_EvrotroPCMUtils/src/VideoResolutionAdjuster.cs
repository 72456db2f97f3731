/*
 * Samples total CPU load once a second and, under sustained high or low load, steps video transmit
 * and receive sizes or receive frame rate down or back up, then reports the new settings to
 * subscribers through OnResolutionChangedEvent. A System.Timers.Timer drives CheckCpu, which
 * counts consecutive high or low samples and then calls DowngradeResolution or UpgradeResolution.
 * Each downgrade pushes the settings it replaces onto a stack, and each upgrade pops one, so
 * upgrades retrace the downgrades in reverse order. Counters, stack and current settings are
 * shared between the timer thread and the Running setter and are guarded by m_lock. Sampling
 * starts only once Running is set to true.
 */
using System;
using System.Diagnostics;
using System.Timers;
using System.Collections.Generic;

using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Fixed snapshot of transmit and receive width, height and frame rate, used both as the event
    /// payload and as the saved state on the upgrade stack.
    /// </summary>
    public class ResolutionChangedEventArgs : EventArgs
    {
        private int m_txResolutionWidth;
        private int m_txResolutionHeight;
        private int m_txFps;
        private int m_rxResolutionWidth;
        private int m_rxResolutionHeight;
        private int m_rxFps;

        public ResolutionChangedEventArgs( int txResolutionWidth, int txResolutionHeight, int txFps,
                                            int rxResolutionWidth, int rxResolutionHeight, int rxFps )
        {
            m_txResolutionWidth = txResolutionWidth;
            m_txResolutionHeight = txResolutionHeight;
            m_txFps = txFps;
            m_rxResolutionWidth = rxResolutionWidth;
            m_rxResolutionHeight = rxResolutionHeight;
            m_rxFps = rxFps;
        }

        public int TxResolutionWidth
        {
            get { return m_txResolutionWidth; }
        }

        public int TxResolutionHeight
        {
            get { return m_txResolutionHeight; }
        }

        public int TxFps
        {
            get { return m_txFps; }
        }

        public int RxResolutionWidth
        {
            get { return m_rxResolutionWidth; }
        }

        public int RxResolutionHeight
        {
            get { return m_rxResolutionHeight; }
        }

        public int RxFps
        {
            get { return m_rxFps; }
        }
    };

    public class VideoResolutionAdjuster
    {
        /// <summary>
        /// Standard sizes ordered from largest to smallest; NONE stands for any size matching no
        /// standard, and the size helpers map it to 0x0.
        /// </summary>
        public enum TxRxResolution
        {
            NONE = 0,
            XGA,
            VGA,
            CIF,
            QCIF
        }

        public event OnResolutionChangedEventHandler OnResolutionChangedEvent;
        // define resolution constants
        public const int XGA_RESOLUTION_WIDTH = 1024;
        public const int XGA_RESOLUTION_HEIGHT = 768;
        public const int VGA_RESOLUTION_WIDTH = 640;
        public const int VGA_RESOLUTION_HEIGHT = 480;
        public const int CIF_RESOLUTION_WIDTH = 352;
        public const int CIF_RESOLUTION_HEIGHT = 288;
        public const int QCIF_RESOLUTION_WIDTH = 176;
        public const int QCIF_RESOLUTION_HEIGHT = 144;


        // member variables
        private PerformanceCounter m_cpuMonitor;

        /// <summary>
        /// Receive size starts at 0x0 in every constructor, and transmit size does too in the
        /// parameterless one; both frame rates start at 30.
        /// </summary>
        private int m_currentTxResWidth;    // transmit resolution width
        private int m_currentTxResHeight;   // transmit resolution height
        private int m_currentTxFPS = 30;    // transmit fps
        private int m_currentRxResWidth;    // receive resolution width
        private int m_currentRxResHeight;   // receive resolution height
        private int m_currentRxFPS = 30;    // receive fps
        /// <summary>
        /// Counts of consecutive one-second samples above the maximum or below the minimum
        /// threshold; a sample on the other side or in the middle band clears them.
        /// </summary>
        private int m_minThreshCounter;
        private int m_maxThreshCounter;
        /// <summary>
        /// After this many downgrade-then-upgrade cycles, UpgradeResolution stops restoring
        /// settings until Running is set again.
        /// </summary>
        private const int m_flipFlopMax = 3;
        private int m_flipFlopCounter;
        /// <summary>
        /// Set when a downgrade event is raised and cleared by the next upgrade, which counts it as
        /// one flip-flop; the Running setter leaves it as it is.
        /// </summary>
        private bool m_bDowngrade;

        private System.Timers.Timer m_timer = new System.Timers.Timer();

        /// <summary>
        /// With the defaults, five consecutive seconds above 85% trigger a downgrade, and fifteen
        /// consecutive seconds below 40% trigger an upgrade.
        /// </summary>
        private readonly int m_cpuUsageMinThresh = 40;
        private readonly int m_cpuUsageMaxThresh = 85;
        private readonly int m_timeAboveThresh = 5;
        private readonly int m_timeBelowThresh = 15;

        /// <summary>
        /// Each entry is the full state from just before one downgrade, with the most recent on
        /// top.
        /// </summary>
        private Stack<ResolutionChangedEventArgs> m_eventStack = new Stack<ResolutionChangedEventArgs>();
        private readonly object m_lock = new object();

        /// <summary>
        /// Transmit stays 0x0, which maps to NONE, so a first downgrade finds no smaller standard
        /// and still reports 0x0, although it pushes a stack entry and raises the event.
        /// </summary>
        public VideoResolutionAdjuster()
        {
            // initialize timer
            this.m_timer.Interval = 1000;
            this.m_timer.Elapsed += new ElapsedEventHandler(CheckCpu);

            this.InitializePerformanceCounter();
        }

        public VideoResolutionAdjuster(TxRxResolution startResolution)
        {
            this.m_currentTxResWidth = VideoResolutionAdjuster.GetResolutionWidth(startResolution);
            this.m_currentTxResHeight = VideoResolutionAdjuster.GetResolutionHeight(startResolution);

            // initialize timer
            this.m_timer.Interval = 1000;
            this.m_timer.Elapsed += new ElapsedEventHandler(CheckCpu);

            this.InitializePerformanceCounter();
        }

        /// <summary>
        /// Replaces only the two CPU percentage thresholds; the required sample counts stay at 5
        /// and 15.
        /// </summary>
        public VideoResolutionAdjuster(TxRxResolution startResolution, int cpuUsageMinThresh, int cpuUsageMaxThresh)
        {
            this.m_currentTxResWidth = VideoResolutionAdjuster.GetResolutionWidth(startResolution);
            this.m_currentTxResHeight = VideoResolutionAdjuster.GetResolutionHeight(startResolution);

            this.m_cpuUsageMinThresh = cpuUsageMinThresh;
            this.m_cpuUsageMaxThresh = cpuUsageMaxThresh;

            // initialize timer
            this.m_timer.Interval = 1000;
            this.m_timer.Elapsed += new ElapsedEventHandler(CheckCpu);

            this.InitializePerformanceCounter();
        }

        /// <summary>
        /// Shared instance built by the static initializer with the parameterless constructor;
        /// objects made through the public constructors are separate, each with its own timer,
        /// counter and state.
        /// </summary>
        public static VideoResolutionAdjuster Instance
        {
            get
            {
                return m_instance;
            }
        }

        /// <summary>
        /// If the counter cannot be created, m_cpuMonitor stays null and CheckCpu reads every
        /// sample as 0%, which counts toward upgrades.
        /// </summary>
        private void InitializePerformanceCounter()
        {
            try
            {
                this.m_cpuMonitor = new PerformanceCounter("Processor", "% Processor Time", "_Total");
            }
            catch (Exception ex)
            {
                ShoreTrace.TraceLn("VideoResolutionAdjuster.Running - exception when instantiating PerformanceCounter object");
                ShoreTrace.TraceLn(string.Format("VideoResolutionAdjuster.Running - {0}", ex.Message));
            }
        }

        public int MaxUsageThresh
        {
            get { return m_cpuUsageMaxThresh; }
        }

        public int MinUsageThresh
        {
            get { return m_cpuUsageMinThresh; }
        }

        public int SecondsAboveThreshold
        {
            get { return m_timeAboveThresh; }
        }

        public int SecondsBelowThreshold
        {
            get { return m_timeBelowThresh; }
        }

        /// <summary>
        /// Enabling or disabling first clears both sample counters, the flip-flop count and the
        /// saved stack under the lock, so downgrades made before a restart can no longer be undone;
        /// the current resolution fields are kept.
        /// </summary>
        public bool Running
        {
            get { return m_timer.Enabled; }

            set
            {
                lock (m_lock)
                {
                    this.m_minThreshCounter = 0;
                    this.m_maxThreshCounter = 0;
                    this.m_flipFlopCounter = 0;
                    this.m_eventStack.Clear();

                    this.m_timer.Enabled = value;
                }
            }
        }

        public int TxResolutionWidth
        {
            get { return m_currentTxResWidth; }

            set { m_currentTxResWidth = value; }
        }

        public int TxResolutionHeight
        {
            get { return m_currentTxResHeight; }

            set { m_currentTxResHeight = value; }
        }

        public int TxFPS
        {
            get { return m_currentTxFPS; }

            set { m_currentTxFPS = value; }
        }

        public int RxResolutionWidth
        {
            get { return m_currentRxResWidth; }

            set { m_currentRxResWidth = value; }
        }

        public int RxResolutionHeight
        {
            get { return m_currentRxResHeight; }

            set { m_currentRxResHeight = value; }
        }

        public int RxFPS
        {
            get { return m_currentRxFPS; }

            set { m_currentRxFPS = value; }
        }

        /// <summary>
        /// Runs on a thread-pool thread each interval. The CPU value is read outside the lock, but
        /// the threshold decision and any resolution change happen inside it, so subscribers'
        /// handlers also run while the lock is held.
        /// </summary>
        private void CheckCpu(object sender, ElapsedEventArgs e)
        {
            int cpuUsage = 0;

            if (this.m_cpuMonitor != null)
            {
                // The float percentage is truncated; on a newly created counter the first
                // NextValue call yields 0, which is counted as a low sample.
                cpuUsage = (int)this.m_cpuMonitor.NextValue();
            }

            lock (m_lock)
            {
            // Example with defaults: samples 90, 92, 88, 95, 91 reach a count of five and trigger
            // one downgrade; a single sample of 60 in between would have reset the count to 0.
            if (cpuUsage > this.m_cpuUsageMaxThresh)
            {
                m_maxThreshCounter++;
                m_minThreshCounter = 0;

                if (m_maxThreshCounter >= this.m_timeAboveThresh)
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.VidRes, string.Format("VideoResolutionAdjuster.CheckCpu - CPU Usage={0}", cpuUsage));
                    m_maxThreshCounter = 0;

                    this.DowngradeResolution();
                }
            }
            else if (cpuUsage < this.m_cpuUsageMinThresh)
            {
                m_maxThreshCounter = 0;
                m_minThreshCounter++;

                if (m_minThreshCounter >= this.m_timeBelowThresh)
                {
                    ShoreTrace.TraceLn(ShoreTrace.Flags.VidRes, string.Format("VideoResolutionAdjuster.CheckCpu - CPU Usage={0}", cpuUsage));
                    m_minThreshCounter = 0;

                    this.UpgradeResolution();
                }
            }
            else     // reset counters
            {
                m_maxThreshCounter = 0;
                m_minThreshCounter = 0;
            }
            }
        }

        /// <summary>
        /// Steps down one level per call in a fixed order: transmit XGA to VGA to CIF, then receive
        /// down to CIF, receive fps 30 to 15, transmit to QCIF with receive fps back to 30, receive
        /// fps to 15 again, and finally receive to QCIF. Starting from VGA/VGA at 30 fps this takes
        /// six calls.
        /// </summary>
        private void DowngradeResolution()
        {
            // Once both directions are QCIF nothing happens, not even a push; otherwise the prior
            // state is saved first so that an upgrade can restore it exactly.
            if (m_currentTxResWidth != VideoResolutionAdjuster.QCIF_RESOLUTION_WIDTH ||
                m_currentTxResHeight != VideoResolutionAdjuster.QCIF_RESOLUTION_HEIGHT ||
                m_currentRxResWidth != VideoResolutionAdjuster.QCIF_RESOLUTION_WIDTH ||
                m_currentRxResHeight != VideoResolutionAdjuster.QCIF_RESOLUTION_HEIGHT)
            {
                m_eventStack.Push(new ResolutionChangedEventArgs(m_currentTxResWidth, m_currentTxResHeight, m_currentTxFPS,
                                                                    m_currentRxResWidth, m_currentRxResHeight, m_currentRxFPS));

                // get enums
                TxRxResolution tempTx = VideoResolutionAdjuster.GetResolutionStandard(m_currentTxResWidth, m_currentTxResHeight);
                TxRxResolution tempRx = VideoResolutionAdjuster.GetResolutionStandard(m_currentRxResWidth, m_currentRxResHeight);

                // A transmit size matching no standard is snapped to the largest standard it
                // exceeds in both dimensions: 1280x720 becomes VGA, because 720 is not above 768.
                // A size not above QCIF in both dimensions stays NONE and is written back as 0x0.
                if (tempTx == TxRxResolution.NONE)
                {
                    if (m_currentTxResWidth > XGA_RESOLUTION_WIDTH &&
                        m_currentTxResHeight > XGA_RESOLUTION_HEIGHT)
                    {
                        tempTx = TxRxResolution.XGA;
                    }
                    else if (m_currentTxResWidth > VGA_RESOLUTION_WIDTH &&
                        m_currentTxResHeight > VGA_RESOLUTION_HEIGHT)
                    {
                        tempTx = TxRxResolution.VGA;
                    }
                    else if (m_currentTxResWidth > CIF_RESOLUTION_WIDTH &&
                        m_currentTxResHeight > CIF_RESOLUTION_HEIGHT)
                    {
                        tempTx = TxRxResolution.CIF;
                    }
                    else if (m_currentTxResWidth > QCIF_RESOLUTION_WIDTH &&
                        m_currentTxResHeight > QCIF_RESOLUTION_HEIGHT)
                    {
                        tempTx = TxRxResolution.QCIF;
                    }
                }
                else
                {
                    switch (tempTx)
                    {
                        case TxRxResolution.XGA:
                            tempTx = TxRxResolution.VGA;
                            break;

                        case TxRxResolution.VGA:
                            tempTx = TxRxResolution.CIF;
                            break;

                        case TxRxResolution.CIF:
                            // With transmit at CIF the receive side is lowered; a receive size
                            // matching no standard is set to XGA.
                            switch (tempRx)
                            {
                                case TxRxResolution.NONE:
                                    tempRx = TxRxResolution.XGA;
                                    break;
                                case TxRxResolution.XGA:
                                    tempRx = TxRxResolution.VGA;
                                    break;
                                case TxRxResolution.VGA:
                                    tempRx = TxRxResolution.CIF;
                                    break;
                                case TxRxResolution.CIF:
                                    // reduce rx fps if we can
                                    if (m_currentRxFPS > 15)
                                    {
                                        m_currentRxFPS = 15;
                                    }
                                    else
                                    {
                                        tempTx = TxRxResolution.QCIF;
                                        m_currentRxFPS = 30;
                                    }
                                    break;
                                // Receive is already QCIF, so only transmit drops to QCIF.
                                case TxRxResolution.QCIF:
                                    tempTx = TxRxResolution.QCIF;
                                    break;
                            }
                            break;

                        case TxRxResolution.QCIF:
                            // With transmit at QCIF only the receive size or the receive frame
                            // rate can still drop.
                            switch (tempRx)
                            {
                                case TxRxResolution.NONE:
                                    tempRx = TxRxResolution.XGA;
                                    break;
                                case TxRxResolution.XGA:
                                    tempRx = TxRxResolution.VGA;
                                    break;
                                case TxRxResolution.VGA:
                                    tempRx = TxRxResolution.CIF;
                                    break;
                                case TxRxResolution.CIF:
                                    // reduce rx fps if we can
                                    if (m_currentRxFPS > 15)
                                    {
                                        m_currentRxFPS = 15;
                                    }
                                    else
                                    { tempRx = TxRxResolution.QCIF; }
                                    break;
                            }
                            break;

                        default:
                            ShoreTrace.TraceLn(ShoreTrace.Flags.VidRes, string.Format("VideoResolutionAdjuster.DowngradeResolution - Attempted to downgrade resolution before camera even started"));
                            break;
                    }
                }

                // Transmit fps is never lowered by a downgrade, and a non-standard receive size
                // that stayed NONE is written back as 0x0 here.
                m_currentTxResWidth = GetResolutionWidth(tempTx);
                m_currentTxResHeight = GetResolutionHeight(tempTx);
                m_currentRxResWidth = GetResolutionWidth(tempRx);
                m_currentRxResHeight = GetResolutionHeight(tempRx);

                // The new state and the pushed stack entry are kept even with no subscribers;
                // m_bDowngrade is set only when the event is actually raised.
                if (OnResolutionChangedEvent != null)
                {
                    m_bDowngrade = true;
                    OnResolutionChangedEvent(this, new ResolutionChangedEventArgs(m_currentTxResWidth, m_currentTxResHeight, m_currentTxFPS,
                                                                                    m_currentRxResWidth, m_currentRxResHeight, m_currentRxFPS));
                }
            }
        }

        /// <summary>
        /// Restores the most recent saved state and raises it as the event. With no subscribers
        /// nothing is popped, so the stack keeps its entries. After three downgrade-then-upgrade
        /// cycles no more upgrades happen while downgrades continue, until Running is set again.
        /// </summary>
        private void UpgradeResolution()
        {
            if ((this.m_eventStack.Count > 0) && (m_flipFlopCounter < m_flipFlopMax))
            {
                if (OnResolutionChangedEvent != null)
                {
                    ResolutionChangedEventArgs upgradedResolutionArgs = this.m_eventStack.Pop();

                    m_currentTxResWidth = upgradedResolutionArgs.TxResolutionWidth;
                    m_currentTxResHeight = upgradedResolutionArgs.TxResolutionHeight;
                    m_currentTxFPS = upgradedResolutionArgs.TxFps;
                    m_currentRxResWidth = upgradedResolutionArgs.RxResolutionWidth;
                    m_currentRxResHeight = upgradedResolutionArgs.RxResolutionHeight;
                    m_currentRxFPS = upgradedResolutionArgs.RxFps;

                    OnResolutionChangedEvent(this, upgradedResolutionArgs);
                }

                // flip flop protection
                if (m_bDowngrade)
                {
                    m_flipFlopCounter++;
                    m_bDowngrade = false;

                    if (m_flipFlopCounter >= m_flipFlopMax)
                    {
                        ShoreTrace.TraceLn(ShoreTrace.Flags.VidRes, string.Format("VideoResolutionAdjuster.UpgradeResolution - Max FF reached={0}", m_flipFlopMax));
                    }
                }
            }
        }

        /// <summary>
        /// Exact match only; any other pair, including 0x0 and swapped sizes such as 480x640,
        /// returns NONE.
        /// </summary>
        public static TxRxResolution GetResolutionStandard(int width, int height)
        {
            TxRxResolution standard = TxRxResolution.NONE;

            if (width == XGA_RESOLUTION_WIDTH && height == XGA_RESOLUTION_HEIGHT)
            {
                standard = TxRxResolution.XGA;
            }
            else if (width == VGA_RESOLUTION_WIDTH && height == VGA_RESOLUTION_HEIGHT)
            {
                standard = TxRxResolution.VGA;
            }
            else if (width == CIF_RESOLUTION_WIDTH && height == CIF_RESOLUTION_HEIGHT)
            {
                standard = TxRxResolution.CIF;
            }
            else if (width == QCIF_RESOLUTION_WIDTH && height == QCIF_RESOLUTION_HEIGHT)
            {
                standard = TxRxResolution.QCIF;
            }

            return standard;
        }

        /// <summary>
        /// NONE maps to 0, and a value outside the enum falls back to the VGA width;
        /// GetResolutionHeight follows the same rules.
        /// </summary>
        public static int GetResolutionWidth(TxRxResolution resolution)
        {
            int width = VGA_RESOLUTION_WIDTH;

            switch(resolution)
            {
                case TxRxResolution.XGA:
                    width = XGA_RESOLUTION_WIDTH;
                    break;

                case TxRxResolution.VGA:
                    width = VGA_RESOLUTION_WIDTH;
                    break;

                case TxRxResolution.CIF:
                    width = CIF_RESOLUTION_WIDTH;
                    break;

                case TxRxResolution.QCIF:
                    width = QCIF_RESOLUTION_WIDTH;
                    break;

                case TxRxResolution.NONE:
                    width = 0;
                    break;
            }

            return width;
        }

        public static int GetResolutionHeight(TxRxResolution resolution)
        {
            int height = VGA_RESOLUTION_HEIGHT;

            switch (resolution)
            {
                case TxRxResolution.XGA:
                    height = XGA_RESOLUTION_HEIGHT;
                    break;

                case TxRxResolution.VGA:
                    height = VGA_RESOLUTION_HEIGHT;
                    break;

                case TxRxResolution.CIF:
                    height = CIF_RESOLUTION_HEIGHT;
                    break;

                case TxRxResolution.QCIF:
                    height = QCIF_RESOLUTION_HEIGHT;
                    break;

                case TxRxResolution.NONE:
                    height = 0;
                    break;
            }

            return height;
        }

        /// <summary>
        /// Built by the static initializer, which creates this instance's performance counter; its
        /// timer stays stopped until Running is set to true.
        /// </summary>
        private static VideoResolutionAdjuster m_instance = new VideoResolutionAdjuster();
    }
};
