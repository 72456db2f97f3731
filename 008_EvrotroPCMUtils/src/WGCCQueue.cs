/*
 * A mutable record of one queue's settings and live statistics: its ID, extension, name, two
 * warning thresholds, the current queued-call count, the start times of the longest-queued and
 * oldest calls, a call handling mode and the actions the user may take. The ID is fixed at
 * construction, and every other field can be replaced through its property setter. The copy
 * constructor feeds another instance's fields into the main constructor, so the copy is a separate
 * object whose later assignments don't affect the source. A queue whose extension is null or empty
 * reports itself as private.
 */
using System;

namespace EvroTro.PCM.Utils
{
	public class WGCCQueue
	{
		public WGCCQueue( int nID
						, string sExt
						, string sName
						, int nThresholdCallsInQueue
						, int nThresholdWaitTime
						, int nQueuedCallCount
						, DateTime? dtLongestQueueCall
						, DateTime? dtOldestCall
						, WorkgroupCHM eWGCHM
						, FlagsCASWGCCActions eActionsByUser
						)
		{
			this.m_nID = nID;
			this.m_sExt = sExt;
			this.m_sName = sName;
			this.m_nThresholdCallsInQueue = nThresholdCallsInQueue;
			this.m_nThresholdWaitTime = nThresholdWaitTime;
			this.m_nQueuedCallCount = nQueuedCallCount;
			this.m_dtLongestQueuedCall = dtLongestQueueCall;
			this.m_dtOldestCall = dtOldestCall;
			this.m_eWGCHM = eWGCHM;
			this.m_eActionsByUser = eActionsByUser;
		}

		/// <summary>
		/// Copies field by field from other, which must not be null because its fields are read
		/// directly; the copy refers to the same string instances.
		/// </summary>
		public WGCCQueue( WGCCQueue other )
			: this( other.m_nID
				  , other.m_sExt
				  , other.m_sName
				  , other.m_nThresholdCallsInQueue
				  , other.m_nThresholdWaitTime
				  , other.m_nQueuedCallCount
				  , other.m_dtLongestQueuedCall
				  , other.m_dtOldestCall
				  , other.m_eWGCHM
				  , other.m_eActionsByUser
				  )
		{
		}

		public int ID{ get{ return this.m_nID; } }

		public string Extension
		{
			get{ return this.m_sExt; }
			set{ this.m_sExt = value; }
		}

		public string Name
		{
			get{ return this.m_sName; }
			set{ this.m_sName = value; }
		}

		public int ThresholdCallsInQueue
		{
			get{ return this.m_nThresholdCallsInQueue; }
			set{ this.m_nThresholdCallsInQueue = value; }
		}

		public int ThresholdWaitTime
		{
			get{ return this.m_nThresholdWaitTime; }
			set{ this.m_nThresholdWaitTime = value; }
		}

		public int QueuedCallCount
		{
			get{ return this.m_nQueuedCallCount; }
			set{ this.m_nQueuedCallCount = value; }
		}

		/// <summary>
		/// Null is accepted and stored as is, and the setter can clear a previously set time.
		/// </summary>
		public DateTime? LongestQueuedCallStart
		{
			get{ return this.m_dtLongestQueuedCall; }
			set{ this.m_dtLongestQueuedCall = value; }
		}

		public DateTime? OldestCallStart
		{
			get{ return this.m_dtOldestCall; }
			set{ this.m_dtOldestCall = value; }
		}
		
		public WorkgroupCHM CHM
		{
			get{ return this.m_eWGCHM; }
			set{ this.m_eWGCHM = value; }
		}

		public FlagsCASWGCCActions ActionsByUser
		{
			get{ return this.m_eActionsByUser; }
			set{ this.m_eActionsByUser = value; }
		}

		/// <summary>
		/// Recomputed on every read from the current extension, so assigning Extension "" later
		/// turns a public queue private, and "4100" turns it public again.
		/// </summary>
		public bool Private
		{
			get { return String.IsNullOrEmpty(this.m_sExt); }
		}

		private int m_nID = 0;
		private string m_sExt = string.Empty;
		private string m_sName = string.Empty;
		private int m_nThresholdCallsInQueue = 0;
		private int m_nThresholdWaitTime = 0;
		private int m_nQueuedCallCount = 0;
		private DateTime? m_dtLongestQueuedCall = null;
		private DateTime? m_dtOldestCall = null;
		private WorkgroupCHM m_eWGCHM;
		// Actions determine what the user can do to the queue
		private FlagsCASWGCCActions m_eActionsByUser;
	}
}
