/*
 * Minimal contract for one SDP parameter: it is set up from SDP text and exposes that text.
 */
namespace EvroTro.PCM.Utils
{
    public interface IVideoSDPParam
    {
        void Initialize(string strSDP);
        string SDP { get; }
    }
}
