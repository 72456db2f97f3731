using System;

namespace EvroTro.PCM.Utils
{
	///-----------------------------------------------------------------------
	/// <summary>
	/// Event arguments for debug info event
	/// </summary>
	///-----------------------------------------------------------------------
	public class DebugInfoEventArgs : EventArgs
	{
		///-------------------------------------------------------------------
		/// <summary>
		/// Class constructor
		/// </summary>
		///
		/// <param name="s">The string of debug info.</param>
		///-------------------------------------------------------------------
		public DebugInfoEventArgs( string s )
		{
            m_strDebug = s;
		}

        #region Properties
        ///-------------------------------------------------------------------
        /// <summary>
        /// Gets the debug into string
        /// </summary>
        ///-------------------------------------------------------------------
        public string DebugInfo
        {
            get { return m_strDebug; }
        }
        #endregion

		private string m_strDebug;
	}
}
