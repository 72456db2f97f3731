using System;
using System.Linq;

/// \file AttendantResultEvents.cs
/// \brief Classes to build from async callback data.  Some are mere wrappers around existing classes, and others just group
/// associated items by using inheritance.  Some are derived from the base EventArgs.

namespace EvroTro.PCM.Utils
{
    /// \brief Event fired as a status update with the current audio file player status. 
    public class AudioFileStatusEventArgs : EventArgs
    {
        private AudioFileStatus m_eStatus;
        private int m_nPosition;
        private int m_nLength;

        /// \brief The status of the audio player control.
        public AudioFileStatus Status
        {
            get { return m_eStatus; }
        }

        /// \brief The current playback position in milliseconds.
        public int Position
        {
            get { return m_nPosition; }
        }

        /// \brief The total length of the audio file being played.
        public int Length
        {
            get { return m_nLength; }
        }

        /// \brief Constructor.
        /// Set all of this message's parameters.
        /// \param[in] eStatus Status of the player.
        /// \param[in] nPos Playback position in milliseconds.
        /// \param[in] nLen The total length of this audio file in milliseconds.
        public AudioFileStatusEventArgs(AudioFileStatus eStatus, int nPos, int nLen)
        {
            m_eStatus = eStatus;
            m_nPosition = nPos;
            m_nLength = nLen;
        }
    }

    /// \brief Event fired with the status of the playback operation.
    public class AudioFileOpErrorEventArgs : EventArgs
    {
        /// \brief The error with the playback action.
        public enum ErrorCode
        {
            /// \brief The wave player is not yet registered.
            NO_WAVE_PLAYER,
            /// \brief The wave recorder is not yet registered.
            NO_WAVE_RECORDER,

            // The names that callers of other versions give these values.
            NoFilePlayer = NO_WAVE_PLAYER,
            NoFileRecorder = NO_WAVE_RECORDER,
            NoWavePlayer = NO_WAVE_PLAYER,
            NoWaveRecorder = NO_WAVE_RECORDER,
        }
        private ErrorCode m_eError;

        /// \brief The error with the audio player control.
        public ErrorCode AudioErrorCode
        {
            get { return m_eError; }
        }

        /// \brief Constructor.
        /// Set the error code in the event.
        /// \param[in] eErrorCode Error with the audio player control.
        public AudioFileOpErrorEventArgs(ErrorCode eErrorCode)
        {
            m_eError = eErrorCode;
        }
    }

    /// \brief Event fired once the audio data has been received and is ready to save.
    public class AudioFileReadyToSaveEventArgs : EventArgs
    {
        /// \brief Status of event.
        public enum StatusCode
        {
            /// \brief Successfully received full audio file.
            SUCCESSFUL,
            /// \brief Error uploading data from player control.
            UPLOAD_ERROR,
            /// \brief No data has been recorded to save.
            NO_FILE_TO_UPLOAD,

            // The names that callers of other versions give these values.
            Success = SUCCESSFUL,
            Succeeded = SUCCESSFUL,
            SuccessA = SUCCESSFUL,
            Failure = UPLOAD_ERROR,
            ErrorFileException = UPLOAD_ERROR,
            NothingToSave = NO_FILE_TO_UPLOAD,
            FileExportSucceeded = SUCCESSFUL,
            FileSaveFailed = UPLOAD_ERROR,
            FileCannotSave = NO_FILE_TO_UPLOAD,

            // Names of other versions for statuses this version lacks.
            Unknown,
        }

        private StatusCode m_eStatus;

        /// \brief Status code of the event.
        /// \details The status of what just occurred.
        public StatusCode EventStatusCode
        {
            get { return m_eStatus; }
        }

        /// \brief Constructor.
        /// Set the status code.
        /// \param[in] eStatusCode Status of this event.
        public AudioFileReadyToSaveEventArgs(StatusCode eStatusCode)
        {
            m_eStatus = eStatusCode;
        }
    }

    /// \brief Event fired once the audio file has been loaded in the player control.
    /// This event is always fired after successfully or unsuccessfully loading the audio
    /// from disk into player control.
    public class AudioFileLoadedEventArgs : EventArgs
    {
        /// \brief Status of the load operation.
        public enum StatusCode
        {
            /// \brief Successfully loaded the specified file into the player.
            SUCCESSFUL,
            /// \brief Issue loading the file into the player.
            LOAD_ERROR,
            /// \brief The specified file loaded into the player was not found.
            NO_FILE_TO_LOAD,
            /// \brief PRIVATE audio data downloaded from server.
            PRIVATE_DOWNLOAD,

            // The names that callers of other versions give these values.
            Success = SUCCESSFUL,
            Succeeded = SUCCESSFUL,
            Failure = LOAD_ERROR,
            ERROR = LOAD_ERROR,
            SuccessNoFile = NO_FILE_TO_LOAD,
            ErrorMsgPrivate = PRIVATE_DOWNLOAD,
        }

        /// \brief Status of this event and the load operation.
        StatusCode m_eStatus;

        /// \brief The status of the load operation
        /// This won't always indicate success, but generally will right after
        /// when the player receives the file.
        public StatusCode EventStatusCode
        {
            get
            {
                return m_eStatus;
            }
        }

        /// \brief Constructor
        /// Set the status code to the specified value.
        /// \param[in] eStatusCode Status of this event.
        public AudioFileLoadedEventArgs(StatusCode eStatusCode)
        {
            m_eStatus = eStatusCode;
        }
    }
}
