/*
 * H.263 RTP payload contract that adds read-only QCIF, CIF and MaxBR integers.
 */
namespace EvroTro.PCM.Utils
{
    public interface IVideoH263 : IVideoRTPPayload
    {
        int QCIF { get; }
        int CIF { get; }
        int MaxBR { get; }
    }
}
