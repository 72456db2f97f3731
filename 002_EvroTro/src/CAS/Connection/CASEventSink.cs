using System;

namespace EvroTro.CAS.Connection
{
	public class CASEventSink : MarshalByRefObject, ICASEventSink
	{
        /// <summary>
        ///  State enum dictates what happened in the CAS Event Sink state machine
        /// </summary>
        public enum State
        {
            SinkAdded,
            SinkAddFail,
            SinkRemoved,
            SinkRemoveFail,
            SinkSubscribeSuccess,
            SinkSubscribeFail
        };

		public CASEventSink()
		{ 
		}

        public virtual void OnInternalErrorEvent(Exception e)
		{
        }

		public virtual void OnStateEvent(State s)
		{
        }

		public virtual void OnProcessEvent(ICASEvent evt)
		{
        }

        public virtual void OnConnectionAvailable(bool bAvailable)
        { 
        }

		public override object InitializeLifetimeService()
		{
			// Returning null tells the CLR that I don't want life time management
			// for this instance in the client
			return null;
		}
	}
}
