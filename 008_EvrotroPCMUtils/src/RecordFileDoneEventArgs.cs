using System;
using EvroTro.CAS.Api;

namespace EvroTro.PCM.Utils
{
	/// \brief When a recording is done.
	/// \ingroup PCMUtils
	public class RecordFileDoneEventArgs : EventArgs
	{
        /// \brief The ComResult object that has the status code and full result.
		private ComResult m_oComResult;

		/// \brief Return the ComResult object containing the result status code and result data.
		/// \return The ComResult object containing the status code and result data
		public ComResult ComResult { get { return m_oComResult; } }

        /// \brief Constructor with arguments.
        /// Set a reference to a ComResult instance with the resultant status and associated data.
        /// \param[in] cr ComResult object containing status and data.
		public RecordFileDoneEventArgs(ComResult cr)
		{
            m_oComResult = cr;
		}
	}
}
