/*
 * Delegate that takes only a VideoParticipantState.UserState value, with no sender.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void VideoParticipantStateChangeHandler(VideoParticipantState.UserState e);
}
