/*
 * H.264 RTP payload contract: a ProfileLevelID string plus the integer limits MaxMbps, MaxFs,
 * MaxBr, MaxWidth, MaxHeight and MaxFPS.
 */
namespace EvroTro.PCM.Utils
{
    public interface IVideoH264 : IVideoRTPPayload
    {
        string ProfileLevelID { get; }
        int MaxMbps { get; }
        int MaxFs { get; }
        int MaxBr { get; }
        int MaxWidth { get; }
        int MaxHeight { get; }
        int MaxFPS { get; }
    }
}
