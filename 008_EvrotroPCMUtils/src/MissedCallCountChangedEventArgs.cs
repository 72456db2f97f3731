using System;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// Event arguments for a change in the missed call count for a xMon (i.e.
	/// DUI).
	/// </summary>
	///-------------------------------------------------------------------------
	public class MissedCallCountChangedEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="uMissedCallCount">The newly computed missed call count.</param>
		///---------------------------------------------------------------------
		public MissedCallCountChangedEventArgs( UInt32 uMissedCallCount )
		{
			m_uMissedCallCount = uMissedCallCount;
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the computed missed call count.
		/// </summary>
		///---------------------------------------------------------------------
		public UInt32 MissedCallCount
		{
			get { return m_uMissedCallCount; }
		}

		private UInt32 m_uMissedCallCount;
	}
}
