using System;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// Encapsulate the device data to be used in a device change event.
	/// </summary>
	///-------------------------------------------------------------------------
	public class DeviceChangedEventArgs : EventArgs
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		///
		/// <param name="dd">The changed device data.</param>
		///---------------------------------------------------------------------
		public DeviceChangedEventArgs( DeviceData dd )
		{
			m_deviceData = dd;
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the changed device data.
		/// </summary>
		///---------------------------------------------------------------------
		public DeviceData DeviceData
		{
			get { return m_deviceData; }
		}

		private DeviceData m_deviceData;
	}
}
