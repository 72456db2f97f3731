/*
 * Same shape as IVideoRTPMap; the H.263 and H.264 payload contracts build on it.
 */
namespace EvroTro.PCM.Utils
{
    public interface IVideoRTPPayload
    {
        void Initialize(string strSDP);
        string SDP { get; }
        int FormatID { get; }
    }
}
