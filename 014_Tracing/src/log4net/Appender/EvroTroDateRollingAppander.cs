using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using log4net.Core;
using log4net.Repository.Hierarchy;

namespace log4net.Appender
{
    /// <summary>
    /// The suite's daily log file: a rolling file appender that writes to the log folder under
    /// the given prefix, removes the files of that prefix older than the retention period, and
    /// takes messages through a queue that a worker thread hands to the named logger until Stop.
    /// </summary>
    public class EvroTroDateRollingAppander : RollingFileAppender
    {
        private readonly string m_loggerName;
        private readonly string m_directory;
        private readonly string m_fileNamePrefix;
        private readonly Queue<LoggingEvent> m_queue = new Queue<LoggingEvent>();
        private Thread m_writer;
        private bool m_stopping;

        public EvroTroDateRollingAppander(string loggerName, string directory, string fileNamePrefix)
        {
            m_loggerName = loggerName;
            m_directory = directory;
            m_fileNamePrefix = fileNamePrefix;
            File = Path.Combine(directory, fileNamePrefix);
        }

        /// <summary>
        /// Days a log file is kept.
        /// </summary>
        public int MaxRetentionPeriod { get; set; }

        public override void ActivateOptions()
        {
            base.ActivateOptions();

            DateTime oldest = DateTime.Now.AddDays(-MaxRetentionPeriod);
            foreach (string file in Directory.GetFiles(m_directory, m_fileNamePrefix + "*"))
            {
                if (System.IO.File.GetLastWriteTime(file) < oldest)
                {
                    System.IO.File.Delete(file);
                }
            }

            lock (m_queue)
            {
                if (m_writer == null)
                {
                    m_stopping = false;
                    m_writer = new Thread(WriteQueue) { IsBackground = true, Name = m_loggerName };
                    m_writer.Start();
                }
            }
        }

        public void QueueLog(string message)
        {
            LoggingEvent loggingEvent = new LoggingEvent(GetType(), LogManager.GetRepository(), m_loggerName, Level.Info, message, null);
            lock (m_queue)
            {
                m_queue.Enqueue(loggingEvent);
                Monitor.Pulse(m_queue);
            }
        }

        /// <summary>
        /// Writes what is queued, then detaches and closes the appender.
        /// </summary>
        public void Stop()
        {
            Thread writer;
            lock (m_queue)
            {
                m_stopping = true;
                Monitor.Pulse(m_queue);
                writer = m_writer;
                m_writer = null;
            }

            writer?.Join();
            ((Hierarchy)LogManager.GetRepository()).Root.RemoveAppender(this);
            Close();
        }

        private void WriteQueue()
        {
            ILogger logger = LogManager.GetLogger(m_loggerName).Logger;
            while (true)
            {
                LoggingEvent loggingEvent;
                lock (m_queue)
                {
                    while (m_queue.Count == 0 && !m_stopping)
                    {
                        Monitor.Wait(m_queue);
                    }

                    if (m_queue.Count == 0)
                    {
                        return;
                    }

                    loggingEvent = m_queue.Dequeue();
                }

                logger.Log(loggingEvent);
            }
        }
    }
}
