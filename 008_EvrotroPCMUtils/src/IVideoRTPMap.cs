/*
 * Contract set up from SDP text through Initialize, which exposes that SDP and a format ID.
 */
namespace EvroTro.PCM.Utils
{
    public interface IVideoRTPMap
    {
        void Initialize(string strSDP);
        string SDP { get; }
        int FormatID { get; }
    }
}
