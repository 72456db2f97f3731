/*
 * Declares three contracts with no code of their own: one to answer a video call, one to play and
 * record an audio file, and one to drop, answer or transfer a call of an Easyrun client. The audio
 * provider reports through four events and is disposable, so whoever creates one disposes of it.
 */
using System;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Command used to answer a video call.
    /// </summary>
    public interface IAnswerCallVideoCommand
    {
        void AnswerCall();
        string SDP { get; }
    }

    /// <summary>
    /// Provider that plays and records audio files.
    /// </summary>
    public interface IAudioFilePlaybackProvider : IDisposable
    {
        event AudioFileStatusEventHandler StatusChanged;
        event VoiceMailEvents.ErrorEventHandler ErrorOccured;
        event AudioFileReadyToSaveEventHandler FileReadyToSaveEvent;
        event AudioFileLoadedEventHandler FileLoadedEvent;
        void Play();
        void Resume();
        void Pause();
        void Stop();
        void WaitForRecordingToStop();
        void UpdateStatus();
        void Record();
        void CloseConnection();
        void DeleteMessage();
        void UnloadMessage();
        void PrepareToSaveRecording();
        bool SupportsRecord { get; }
        bool IsPhonePlayer { get; }
        bool IsStoppableStatus { get; }
        int Length { get; }
        /// <summary>
        /// Several AudioFileStatus names share a value, so Stopped reads back as Ready and
        /// RequestingRecord as RecordOnly.
        /// </summary>
        AudioFileStatus Status { get; }
        int Position { get; set; }
        string ServerRecordingID { get; }
        DateTime RecordStart { get; }
        bool StopPending { get; }
    }

    /// <summary>
    /// Handler for calls of an Easyrun client.
    /// </summary>
    public interface IEasyRunCallHandler
    {
        void DropCall();
        void AnswerCall();
        void TransferCall(string sTarget);
    }
}
