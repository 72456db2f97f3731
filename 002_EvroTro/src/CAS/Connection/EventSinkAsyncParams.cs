/*
 * Pairs a CASEventSink with one payload so both fit in the single object argument of a thread-pool
 * callback. The handler casts the argument back to the matching subclass. CASConnection queues
 * internal errors with InternalErrorEventAsyncParam and state changes with
 * CASEventSinkStateEventAsyncParam. Each object is filled in its constructor and read only through
 * getters.
 */
using System;
using System.Collections.Generic;

using EvroTro.CAS.Api;

namespace EvroTro.CAS.Connection
{
    /// <summary>
    /// Base class that holds the sink; nothing here checks the sink for null.
    /// </summary>
    internal class EventSinkAsyncParam
    {
        private CASEventSink m_sink;

        internal EventSinkAsyncParam(CASEventSink sink)
        {
            m_sink = sink;
        }

        public CASEventSink EventSink
        {
            get { return m_sink; }
        }
    }

    internal class InternalErrorEventAsyncParam : EventSinkAsyncParam
    {
        private System.Exception m_error;

        public InternalErrorEventAsyncParam(CASEventSink sink, System.Exception error)
            : base(sink)
        {
            m_error = error;
        }

        public System.Exception Error
        {
            get { return m_error; }
        }
    }

    internal class CASEventSinkStateEventAsyncParam : EventSinkAsyncParam
    {
        private CASEventSink.State m_state;

        public CASEventSinkStateEventAsyncParam(CASEventSink sink, CASEventSink.State state)
            : base(sink)
        {
            m_state = state;
        }

        public CASEventSink.State State
        {
            get { return m_state; }
        }
    }

    internal class SubscribeStatusAsyncParam : EventSinkAsyncParam
    {
        /// <summary>
        /// The initial empty list is always replaced by the constructor argument, so passing null
        /// leaves List null.
        /// </summary>
        private List<CASSubscription> m_list = new List<CASSubscription>();

        public SubscribeStatusAsyncParam(CASEventSink sink, List<CASSubscription> list)
            : base(sink)
        {
            m_list = list;
        }

        public List<CASSubscription> List
        {
            get { return m_list; }
        }
    }

    internal class SubscriptionEventAsyncParam : EventSinkAsyncParam
    {
        private ICASEvent m_evt;

        public SubscriptionEventAsyncParam(CASEventSink sink, ICASEvent evt)
            : base(sink)
        {
            m_evt = evt;
        }

        public ICASEvent Event
        {
            get { return m_evt; }
        }
    }

    internal class ConnectionAvailableEventAsyncParam : EventSinkAsyncParam
    {
        private bool m_bAvailable;

        public ConnectionAvailableEventAsyncParam(CASEventSink sink, bool bAvailable)
            : base(sink)
        {
            m_bAvailable = bAvailable;
        }

        public bool Available
        {
            get { return m_bAvailable; }
        }
    }

    internal class StringEventAsyncParam : EventSinkAsyncParam
    {
        private string m_sData;
        private string m_sData2;

        /// <summary>
        /// Data2 is null in this form.
        /// </summary>
        internal StringEventAsyncParam(CASEventSink sink, string sData)
            : this(sink, sData, null)
        {
        }

        /// <summary>
        /// Both strings are stored as given; either may be null.
        /// </summary>
        internal StringEventAsyncParam(CASEventSink sink, string sData, string sData2)
            : base(sink)
        {
            m_sData = sData;
            m_sData2 = sData2;
        }

        public string Data
        {
            get { return m_sData; }
        }

        public string Data2
        {
            get { return m_sData2; }
        }
    }

    internal class CASResponseAsyncParam : EventSinkAsyncParam
    {
        private ICASResponse m_response;

        internal CASResponseAsyncParam(CASEventSink sink, ICASResponse response)
            : base(sink)
        {
            m_response = response;
        }

        public ICASResponse Response
        {
            get { return m_response; }
        }
    }
}
