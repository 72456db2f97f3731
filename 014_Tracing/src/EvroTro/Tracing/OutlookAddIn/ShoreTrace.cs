/*
 * Traces the Outlook-hosted process through a log4net logger named "OutlookTrace", with the same
 * date-rolling file and console appender setup as the CMWin trace. StartLogging configures both
 * appenders and writes a header that also records the Outlook version and the bitness of the OS
 * and the process. TraceLn writes whenever a file appender has been created and has no debug-flag
 * filtering. StopLogging writes a footer and stops the appender, and it expects StartLogging to
 * have run first.
 */
using System;
using System.Net.NetworkInformation;
using log4net.Appender;
using log4net.Layout;
using log4net.Config;
using System.Net;
using System.Text;
using log4net.Filter;
using log4net.Core;

namespace EvroTro.Tracing.OutlookAddIn
{
internal static class ShoreTrace
{
    private static readonly string m_parentLoggerName = "OutlookTrace";
    /// <summary>
    /// GetLogger runs at type initialization; the tracing methods here write through the appender,
    /// not through this logger.
    /// </summary>
    private static log4net.ILog    m_parentLogger     = log4net.LogManager.GetLogger(m_parentLoggerName);
    private static log4net.Appender.ConsoleAppender      m_consoleAppender  = new log4net.Appender.ConsoleAppender();
    /// <summary>
    /// Null until StartLogging runs; TraceLn checks this field to decide whether to write.
    /// </summary>
    private static log4net.Appender.EvroTroDateRollingAppander  m_rollFileAppender = null;
    private static readonly string LayoutFormat = "%date{HH:mm:ss.fff} %message%newline";

    private static object m_cs = new Object();

    public static void StartLogging(string  logFileNamePrefix)
    {
        lock (m_cs)
        {
            // The appender is named after the logger and uses the directory from RegistryData with
            // the caller's file prefix.
            m_rollFileAppender = new log4net.Appender.EvroTroDateRollingAppander(m_parentLoggerName, RegistryData.LogfileDirectory, logFileNamePrefix);
            m_rollFileAppender.Layout = new log4net.Layout.PatternLayout(LayoutFormat);
            m_rollFileAppender.Encoding = new System.Text.UTF8Encoding();

            m_rollFileAppender.AppendToFile = true;
            
            // Default max file size.
            m_rollFileAppender.MaxFileSize = RegistryData.MaxDailyLogFileSize;
            // If date roll is off then we have day-roll back files.
            m_rollFileAppender.MaxSizeRollBackups = RegistryData.MaxBackupsPerDay;
            // Size, backups and retention come from machine-wide registry values, with defaults of
            // 10 MB, 5 and 7.
            m_rollFileAppender.MaxRetentionPeriod = RegistryData.MaxRetentionPeriod;

            // Ensure file with highest (latest) numbering is the active log file.
            m_rollFileAppender.CountDirection = -1;
            // Not static, so the active file name carries the date pattern below.
            m_rollFileAppender.StaticLogFileName = false;
            // Set filename: -yyMMdd'.log            
            m_rollFileAppender.DatePattern = "-yyMMdd'.log'";
            m_rollFileAppender.LockingModel = new log4net.Appender.FileAppender.MinimalLock();


            // ActivateOptions must follow the property assignments; Configure then attaches the
            // appender to log4net's root logger.
            m_rollFileAppender.ActivateOptions();

            log4net.Config.BasicConfigurator.Configure(m_rollFileAppender);


            m_consoleAppender = new log4net.Appender.ConsoleAppender();
            m_consoleAppender.Layout = new log4net.Layout.PatternLayout(LayoutFormat);

            // Console output depends on the machine-wide LogToConsole DWORD being nonzero.
            m_consoleAppender.Threshold = ( RegistryData.LogToConsole ) ? log4net.Core.Level.All : log4net.Core.Level.Off;
            m_consoleAppender.ActivateOptions();

            log4net.Config.BasicConfigurator.Configure(m_consoleAppender);
            

            // The lock is reentrant, so these header calls from inside it succeed and reach the
            // new appender.
            TraceLn("~~~~~~~~~~~~Logfile begin~~~~~~~~~~~~");

            TraceLn(string.Format("Machine tick count: {0}", Win32.GetTickCount() ));

            TraceLn(string.Format("Software Version: {0}", EvroTro.Tracing.ShoreTrace.ClientProductVersion));
            TraceLn(string.Format("Outlook Version: {0}", Globals.OutlookVersion));

            OperatingSystem osVersion = Environment.OSVersion;
            TraceLn(string.Format("Operating System: {0}", Globals.OperatingSystem));
            TraceLn(string.Format("OS Version: {0}", osVersion.Version.ToString()));

            // The two checks differ: a 64-bit OS running a 32-bit process logs "Hardware: 64Bit"
            // followed by "Outlook: 32Bit".
            if (Environment.Is64BitOperatingSystem)
            {
                TraceLn(string.Format("Hardware: 64Bit"));
            }
            else
            {
                TraceLn(string.Format("Hardware: 32Bit"));
            }

            if (Environment.Is64BitProcess)
            {
                TraceLn(string.Format("Outlook: 64Bit"));
            }
            else
            {
                TraceLn(string.Format("Outlook: 32Bit"));
            }



            // Every address the host name resolves to is logged, numbered from 1.
            IPHostEntry IPHost = Dns.GetHostEntry(Dns.GetHostName());
            IPAddress[] IPs = IPHost.AddressList;
            for (int i = 0; i < IPHost.AddressList.Length; i++)
            {
                TraceLn(string.Format( "IP Address {0}: {1} ", i + 1, IPs[i].ToString() ));
            }

        }
    }

    public static void LogToConsole(bool bLog)
    {
        lock (m_cs)
        {

            if (bLog)
            {
                m_consoleAppender.Threshold = Level.All;
            }
            else
            {
                m_consoleAppender.Threshold = Level.Off;
            }

            m_consoleAppender.ActivateOptions();

        }
    }

    public static void StopLogging()
    {
        lock (m_cs)
        {
            TraceLn(string.Format("Machine tick count: {0}", Win32.GetTickCount()));
            TraceLn("~~~~~~~~~~~~Logfile closed~~~~~~~~~~~~");
            // The footer lines above are queued before Stop so that they reach the file.
            m_rollFileAppender.Stop();
        }
    }

    public static void TraceLn(string message)
    {
        lock (m_cs)
        {
            if (m_rollFileAppender != null)
            {
                m_rollFileAppender.QueueLog(message);
            }
        }
    }
}

}
