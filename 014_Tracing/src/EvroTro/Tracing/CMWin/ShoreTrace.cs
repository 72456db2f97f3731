/*
 * Runs the main application trace: a log4net logger named "CMWinTrace" with one date-rolling file
 * appender and one console appender, all access serialized by m_cs. StartLogging configures both
 * appenders and writes a header with tick count, version, OS, IP addresses and remote-session
 * state. It then reloads the debug flags. TraceLn queues to the file only while m_parentLogger is
 * set. StopLogging writes a footer, stops the file appender and clears that field, so later
 * TraceLn calls do nothing. The flag overload of TraceLn filters against m_currentFlag, which the
 * DebugFlags setter keeps in step with the registry.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using log4net.Appender;
using log4net.Layout;
using log4net.Config;
using System.Net;
using System.Text;

namespace EvroTro.Tracing.CMWin
{
internal static class ShoreTrace
{

    #region Private data
    private static readonly string m_parentLoggerName      = "CMWinTrace";
    private static log4net.ILog    m_parentLogger = null;
    /// <summary>
    /// Replaced by a fresh appender on each StartLogging; the instance made here is never
    /// configured or attached to log4net.
    /// </summary>
    private static log4net.Appender.ConsoleAppender      m_consoleAppender  = new log4net.Appender.ConsoleAppender();
    /// <summary>
    /// Null until StartLogging runs, so the MaxDailyLogFileSize accessors need StartLogging to have
    /// been called first.
    /// </summary>
    private static log4net.Appender.EvroTroDateRollingAppander  m_rollFileAppender = null;
    private static readonly string LayoutFormat = "%date{HH:mm:ss.fff} %message%newline";

    private static object m_cs = new Object();


    /// <summary>
    /// The CASIntfCSharp trace checks for a logger with this name to decide whether to forward
    /// messages here.
    /// </summary>
    internal static string LoggerName => m_parentLoggerName;

    #endregion

    public static long MaxDailyLogFileSize
    {
        get
        {
            long logFileSize=0;
            lock (m_cs)
            {
               logFileSize = m_rollFileAppender.MaxFileSize;
            }
            return logFileSize;
        }
        set
        {
            lock (m_cs)
            {
                m_rollFileAppender.MaxFileSize = value;
                // Re-activation applies the new size limit to the running appender.
                m_rollFileAppender.ActivateOptions();
            }
        }
    }

    public static void StartLogging(string logFileNamePrefix)
    {
        lock (m_cs)
        {
                        

            // Setting this field marks the trace as started for TraceLn. Creating the logger also
            // makes LogManager.Exists find the name.
            m_parentLogger = log4net.LogManager.GetLogger(m_parentLoggerName);
            // The appender is named after the logger, writes into the registry-configured
            // directory, and uses the caller's prefix for the file name.
            m_rollFileAppender = new log4net.Appender.EvroTroDateRollingAppander(m_parentLoggerName, RegistryData.LogfileDirectory, logFileNamePrefix);
            m_rollFileAppender.Encoding = new System.Text.UTF8Encoding();
            m_rollFileAppender.Layout = new log4net.Layout.PatternLayout(LayoutFormat);
            m_rollFileAppender.AppendToFile = true;

            // Log filesize.
            m_rollFileAppender.MaxFileSize = RegistryData.MaxDailyLogFileSize;
            // Log file count per day.
            m_rollFileAppender.MaxSizeRollBackups = RegistryData.MaxBackupsPerDay;
            // Retention, backups and size come from machine-wide registry values, with defaults of
            // 7, 5 and 10 MB.
            m_rollFileAppender.MaxRetentionPeriod = RegistryData.MaxRetentionPeriod;

            // Ensure file with highest (latest) numbering is the active log file.
            m_rollFileAppender.CountDirection = -1;

            // Not static, so the active file name carries the date pattern set below rather than a
            // fixed name.
            m_rollFileAppender.StaticLogFileName = false;
            // Set filename: -yyMMdd'.log            
            m_rollFileAppender.DatePattern = "-yyMMdd'.log'";
            // MinimalLock takes the file lock only for each write.
            m_rollFileAppender.LockingModel = new log4net.Appender.FileAppender.MinimalLock();



            // ActivateOptions must follow the property assignments, because that is when log4net
            // applies them.
            m_rollFileAppender.ActivateOptions();

            // Attaches the file appender to log4net's root logger.
            log4net.Config.BasicConfigurator.Configure(m_rollFileAppender);




            m_consoleAppender = new log4net.Appender.ConsoleAppender();
            m_consoleAppender.Layout = new log4net.Layout.PatternLayout(LayoutFormat);

            // Console output is on only if the machine-wide LogToConsole registry value is a
            // nonzero DWORD.
            m_consoleAppender.Threshold = ( RegistryData.LogToConsole ) ? log4net.Core.Level.All : log4net.Core.Level.Off;
            m_consoleAppender.ActivateOptions();

            log4net.Config.BasicConfigurator.Configure(m_consoleAppender);





            // These header calls re-enter m_cs, which works because a Monitor lock is reentrant on
            // the same thread; m_parentLogger is already set, so they are written.
            TraceLn("~~~~~~~~~~~~Logfile begin~~~~~~~~~~~~");

            // GetTickCount gives milliseconds since boot and wraps, so it only helps correlate
            // times within one session.
            TraceLn(string.Format("Machine tick count: {0}", Win32.GetTickCount()));

            TraceLn(string.Format("Software Version: {0}", EvroTro.Tracing.ShoreTrace.ClientProductVersion));

            OperatingSystem osVersion = Environment.OSVersion;
            TraceLn(string.Format("Operating System: {0}", Globals.OperatingSystem));
            TraceLn(string.Format("OS Version: {0}", osVersion.Version.ToString()));



            // Every address the host name resolves to is logged, numbered from 1.
            IPHostEntry IPHost = Dns.GetHostEntry(Dns.GetHostName());
            IPAddress[] IPs = IPHost.AddressList;
            for (int i = 0; i < IPHost.AddressList.Length; i++)
            {
                TraceLn(string.Format( "IP Address {0}: {1} ", i + 1, IPs[i].ToString() ));
            }


            if (Win32.WindowsTerminalServicesRunning)
            {
                TraceLn("Running under terminal services: YES");
            }
            else
            {
                TraceLn("Running under terminal services: NO");
            }




            // Debug Flags: must have 'Debug Flags' in the title because tools we send to customers searches for this string
            DebugFlags = (EvroTro.Tracing.ShoreTrace.Flags)Enum.Parse(typeof(EvroTro.Tracing.ShoreTrace.Flags), RegistryData.CMWinDebugFlags);
            // The assignment above parses the registry text into Flags and sends it through the
            // setter. The setter rewrites the registry value as a decimal number and refreshes
            // m_currentFlag. ToString then prints flag names, and for a value shared by aliases
            // the chosen name is not fixed.
            TraceLn("Debug flags set=" + DebugFlags.ToString());

        }
    }

    /// <summary>
    /// Re-activation applies the new threshold. Before StartLogging this changes only the
    /// unattached initial appender.
    /// </summary>
    public static void LogToConsole(bool bLog)
    {
        lock (m_cs)
        {

            if (bLog)
            {
                m_consoleAppender.Threshold = log4net.Core.Level.All;
            }
            else
            {
                m_consoleAppender.Threshold = log4net.Core.Level.Off;
            }

            m_consoleAppender.ActivateOptions();

        }
    }

    public static void StopLogging()
    {
        lock (m_cs)
        {
            // Runs only after StartLogging. The footer is written before m_parentLogger is
            // cleared, because TraceLn drops messages once that field is null.
            if (m_parentLogger != null)
            {
                TraceLn(string.Format("Machine tick count: {0}", Win32.GetTickCount()));
                TraceLn("~~~~~~~~~~~~Logfile closed~~~~~~~~~~~~");
                m_rollFileAppender.Stop();
                m_parentLogger = null;
            }
        }
    }

    /// <summary>
    /// Debug flags.
    /// </summary>
    public static EvroTro.Tracing.ShoreTrace.Flags DebugFlags
    {
        // Parses the registry text on every read, so it reflects the stored value rather than
        // m_currentFlag. Enum.Parse accepts a decimal number or comma-separated names and throws
        // on anything else.
        get
        {
            return (EvroTro.Tracing.ShoreTrace.Flags)Enum.Parse(
                        typeof(EvroTro.Tracing.ShoreTrace.Flags),
                        RegistryData.CMWinDebugFlags );
        }
        set
        {
            // Stored as unsigned decimal text, which the getter and the initializer below parse
            // back.
            RegistryData.CMWinDebugFlags = ((UInt32)value).ToString();
            m_currentFlag = value;
        }

    }

    /// <summary>
    /// Read once at type initialization and changed only by the DebugFlags setter; TraceLn(flag,
    /// message) filters against this copy.
    /// </summary>
    private static EvroTro.Tracing.ShoreTrace.Flags m_currentFlag =
                                    (EvroTro.Tracing.ShoreTrace.Flags)Enum.Parse(typeof(EvroTro.Tracing.ShoreTrace.Flags), RegistryData.CMWinDebugFlags);




    public static EvroTro.Tracing.ShoreTrace.SoftPhoneFlags SoftPhoneDebugFlags
    {
        get
        {
            // Unlike DebugFlags, this is a plain integer cast with no parsing; any bits the enum
            // does not name are kept.
            return (EvroTro.Tracing.ShoreTrace.SoftPhoneFlags)RegistryData.SoftPhoneDebugFlags;
        }
        set
        {
            RegistryData.SoftPhoneDebugFlags = (int)value;
        }

    }




    /// <summary>
    /// Writes a log message and a line break.
    /// </summary>
    /// <param name="message">The message to log.</param>
    public static void TraceLn(string message)
    {
        lock (m_cs)
        {
            if (m_parentLogger != null)
            {
                // Messages are handed to the appender's queue rather than to log4net's logger
                // methods.
                m_rollFileAppender.QueueLog(message);
            }
        }
    }



    /// <summary>
    /// Writes a log message and a line break if the specified debug flag is set.
    /// </summary>
    /// <param name="flag">The flag that determines if the message should be written.</param>
    /// <param name="message">The message to log.</param>
    public static void TraceLn(EvroTro.Tracing.ShoreTrace.Flags flag, string message)
    {
        lock (m_cs)
        {
            // Every bit of flag must be set in m_currentFlag. With the current value set to
            // VoiceMail (0x002), a flag of VoiceMail|Video (0x042) is dropped, while None (0)
            // always passes.
            if ( (m_parentLogger != null) && ( (flag & m_currentFlag) == flag ) )
            {
                m_rollFileAppender.QueueLog(message);
            }
        }
    }

}

}
