/*
 * Keeps a set of named log4net loggers, each with its own date-rolling file appender and console
 * appender. The appenders are held in dictionaries keyed by logger name, and one lock guards them
 * all. StartLogging builds and registers the appenders the first time it sees a name; later calls
 * only switch them back on. The one-argument TraceLn sends a message to every registered file
 * appender, and also to the CMWin trace once that trace's logger exists. The named overload
 * reaches one appender. StopLogging stops and forgets one name or all of them.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using log4net.Appender;
using log4net.Layout;
using log4net.Config;
using log4net;
using System.Text;

namespace EvroTro.Tracing.CASIntfCSharp
{
  public static class ShoreTrace
    {

        /// <summary>
        /// True once log4net has a logger under the CMWin trace's name.
        /// CMWin.ShoreTrace.StartLogging creates that logger through GetLogger. Until then
        /// LogManager.Exists returns null.
        /// </summary>
        private static bool CMWinTraceInUse
        {
            get
            {
                return (log4net.LogManager.Exists(CMWin.ShoreTrace.LoggerName) != null);

            }
        }

    #region Private data
        
        /// <summary>
        /// StartLogging fills all three dictionaries together for a name, and StopLogging empties
        /// them together, so a key in one is normally in all three.
        /// </summary>
        private static Dictionary<string, log4net.ILog> m_dictLog = new Dictionary<string, log4net.ILog>();
        private static Dictionary<string, log4net.Appender.ConsoleAppender> m_dictConsoleAppender  = new Dictionary<string, log4net.Appender.ConsoleAppender>();
        private static Dictionary<string, log4net.Appender.EvroTroDateRollingAppander> m_dictFileAppender = new Dictionary<string, log4net.Appender.EvroTroDateRollingAppander>();
        /// <summary>
        /// Time to the millisecond, then the message, then a line break, for example "14:03:07.125
        /// text".
        /// </summary>
        private static readonly string LayoutFormat = "%date{HH:mm:ss.fff} %message%newline";

        /// <summary>
        /// Every public method takes this lock, so dictionary changes and appender reconfiguration
        /// never interleave across threads.
        /// </summary>
        private static object m_cs = new Object();
       
    #endregion
        public static void StartLogging(string logger)
        {
            lock (m_cs)
            {
                // Only the first start for a name builds appenders; a repeat start takes the else
                // branch and just re-enables the existing ones.
                if (!m_dictLog.ContainsKey(logger))
                {
                    m_dictLog[logger] = log4net.LogManager.GetLogger(logger);
                    // The logger name serves both as the appender's name and as the log file
                    // prefix; the directory comes from RegistryData and is created if absent.
                    m_dictFileAppender[logger]  = new log4net.Appender.EvroTroDateRollingAppander(logger, RegistryData.LogfileDirectory, logger);
                    m_dictFileAppender[logger].Layout  = new log4net.Layout.PatternLayout(LayoutFormat);
                    m_dictFileAppender[logger].Encoding = new System.Text.UTF8Encoding();
                    m_dictFileAppender[logger].AppendToFile = true;
                    m_dictFileAppender[logger].StaticLogFileName = false;
                    // With StaticLogFileName false, the file name is the prefix followed by this
                    // date pattern: two-digit year, month and day, then the literal ".log".
                    m_dictFileAppender[logger].DatePattern = "-yyMMdd'.log'";
                    m_dictFileAppender[logger].MaxFileSize = RegistryData.MaxDailyLogFileSize;
                    m_dictFileAppender[logger].MaxSizeRollBackups = RegistryData.MaxBackupsPerDay;
                    m_dictFileAppender[logger].MaxRetentionPeriod = RegistryData.MaxRetentionPeriod;
                    // These size, backup, retention and count settings match the ones the CMWin
                    // trace uses for its own file.
                    m_dictFileAppender[logger].CountDirection = -1; 
                    // LoggerMatchFilter accepts events whose logger name starts with this name,
                    // and the DenyAllFilter added after it rejects everything else. The file
                    // therefore takes log4net events only from this logger's branch, even though
                    // the appender sits on the root.
                    log4net.Filter.LoggerMatchFilter filter = new log4net.Filter.LoggerMatchFilter();
                    filter.LoggerToMatch = logger;
                    filter.AcceptOnMatch = true;
                    filter.ActivateOptions();



                    m_dictFileAppender[logger].AddFilter(filter);
                    m_dictFileAppender[logger].AddFilter(new log4net.Filter.DenyAllFilter());
                    // MinimalLock holds the file open only while a write is in progress.
                    m_dictFileAppender[logger].LockingModel = new log4net.Appender.FileAppender.MinimalLock();
                    // ActivateOptions must come after all property assignments, because that is
                    // when log4net applies them.
                    m_dictFileAppender[logger].ActivateOptions();

                    // BasicConfigurator.Configure attaches the appender to log4net's root logger;
                    // each call adds one more appender there.
                    log4net.Config.BasicConfigurator.Configure(m_dictFileAppender[logger]);

                    m_dictConsoleAppender[logger] = new log4net.Appender.ConsoleAppender();
                    m_dictConsoleAppender[logger].Layout = new log4net.Layout.PatternLayout(LayoutFormat);

                    m_dictConsoleAppender[logger].Threshold = ( RegistryData.LogToConsole ) ? log4net.Core.Level.All : log4net.Core.Level.Off;
                    m_dictConsoleAppender[logger].ActivateOptions();

                    log4net.Config.BasicConfigurator.Configure(m_dictConsoleAppender[logger]);
                }
                else
                {
                    // On a restart the file appender accepts all levels again, and the console
                    // appender re-reads the registry switch.
                    m_dictFileAppender[logger].Threshold = log4net.Core.Level.All;
                    m_dictConsoleAppender[logger].Threshold = ( RegistryData.LogToConsole ) ? log4net.Core.Level.All : log4net.Core.Level.Off;
                    m_dictFileAppender[logger].ActivateOptions();
                    m_dictConsoleAppender[logger].ActivateOptions();
                }

            }
        }

        /// <summary>
        /// Names that were never started are ignored.
        /// </summary>
        public static void LogToConsole(string logger,bool bLog)
        {
            lock (m_cs)
            {


                if (m_dictConsoleAppender.ContainsKey(logger))
                {
                    if (bLog)
                    {
                        m_dictConsoleAppender[logger].Threshold = log4net.Core.Level.All;
                    }
                    else
                    {
                        m_dictConsoleAppender[logger].Threshold = log4net.Core.Level.Off;
                    }

                    m_dictConsoleAppender[logger].ActivateOptions();
                }
            }
        }

        //
        // If CMWin trace is active, the message goes to it as well as to every
        // appender started here.
        //


        public static void TraceLn(string message)
        {
            lock (m_cs)
            {
                if (CMWinTraceInUse)
                {
                    CMWin.ShoreTrace.TraceLn(message);
                }

                // When no logger has been started here, the message reaches only the CMWin trace,
                // if that trace is in use.
                foreach (EvroTroDateRollingAppander a in m_dictFileAppender.Values)
                {
                    a.QueueLog(message);
                }
            }
        }

        public static void TraceLn(string logger,string message)
        {
            lock (m_cs)
            {
                // Messages for an unknown or stopped name are dropped without error.
                if (m_dictFileAppender.ContainsKey(logger))
                {
                    m_dictFileAppender[logger].QueueLog(message);
                }
            }
        }


        /// <summary>
        /// Only the dictionary entries are removed, so the console appender is set to Off first to
        /// silence it.
        /// </summary>
        public static void StopLogging(string logger)
        {
            lock (m_cs)
            {
                if (m_dictFileAppender.ContainsKey(logger))
                {
                    m_dictFileAppender[logger].Stop();
                    m_dictFileAppender.Remove(logger);
                }
                if (m_dictConsoleAppender.ContainsKey(logger))
                {
                    m_dictConsoleAppender[logger].Threshold = log4net.Core.Level.Off;
                    m_dictConsoleAppender[logger].ActivateOptions();
                    m_dictConsoleAppender.Remove(logger);
                }
                m_dictLog.Remove(logger);
            }
        }

  

        public static void StopLogging()
        {
            lock (m_cs)
            {
              
              // The same shutdown as the named overload, applied to every entry; the dictionaries
              // are cleared afterwards so that the enumerations are not disturbed.
              foreach (EvroTroDateRollingAppander a in m_dictFileAppender.Values)
              {
                  a.Stop();
              }
              m_dictFileAppender.Clear();

              foreach (ConsoleAppender a in m_dictConsoleAppender.Values)
              {
                 
                  a.Threshold = log4net.Core.Level.Off;
                  a.ActivateOptions();
              }
              m_dictConsoleAppender.Clear();
              m_dictLog.Clear();
            }
        }
       
    }
}
