// Stand-in for WMI (System.Management), beside Management.cs: the process events the suite watches
// for. A WQL event query on processes is answered by looking at this machine's processes at the
// query's interval.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
    public class WqlEventQuery
    {
        public WqlEventQuery(string eventClassName, TimeSpan withinInterval, string condition)
        {
            EventClassName = eventClassName;
            WithinInterval = withinInterval;
            Condition = condition;
        }

        public string EventClassName { get; }

        public TimeSpan WithinInterval { get; }

        public string Condition { get; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }

        public ManagementBaseObject NewEvent { get; }
    }

    public class ManagementBaseObject
    {
        internal ManagementBaseObject(string sClassName)
        {
            ClassPath = new ManagementPath(sClassName);
        }

        public ManagementPath ClassPath { get; }
    }

    public class ManagementPath
    {
        internal ManagementPath(string sClassName)
        {
            ClassName = sClassName;
        }

        public string ClassName { get; }
    }

    /// <summary>
    /// Watches for the Win32_Process named in the query's condition ("TargetInstance.Name = 'Outlook.exe'":
    /// a process named Outlook) being created (__InstanceCreationEvent) or ending (__InstanceDeletionEvent):
    /// at each interval it compares the processes of that name with those it saw before, and raises
    /// EventArrived once for each one that came or went.
    /// </summary>
    public class ManagementEventWatcher
    {
        private readonly WqlEventQuery m_query;
        private readonly string m_sProcessName;
        private HashSet<int> m_known;
        private Timer m_timer;

        public ManagementEventWatcher(WqlEventQuery query)
        {
            m_query = query;
            Match match = Regex.Match(query.Condition, @"TargetInstance\.Name\s*=\s*'([^']*)'");
            m_sProcessName = Path.GetFileNameWithoutExtension(match.Groups[1].Value);
        }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
            m_known = ProcessIds();
            m_timer = new Timer(o => Look(), null, m_query.WithinInterval, Timeout.InfiniteTimeSpan);
        }

        private HashSet<int> ProcessIds()
        {
            return new HashSet<int>(Process.GetProcessesByName(m_sProcessName).Select(p => p.Id));
        }

        private void Look()
        {
            HashSet<int> now = ProcessIds();
            int nChanged = m_query.EventClassName == "__InstanceCreationEvent" ? now.Count(n => !m_known.Contains(n)) : m_known.Count(n => !now.Contains(n));
            for (int i = 0; i < nChanged; i++)
            {
                EventArrived?.Invoke(this, new EventArrivedEventArgs(new ManagementBaseObject(m_query.EventClassName)));
            }
            m_known = now;
            m_timer.Change(m_query.WithinInterval, Timeout.InfiniteTimeSpan);
        }
    }
}
