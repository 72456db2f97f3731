/*
 * Extends the H.263 payload contract with read-only I, J and T integers.
 */
namespace EvroTro.PCM.Utils
{
    public interface IVideoH263_1998 : IVideoH263, IVideoRTPPayload
    {
        int I { get; }
        int J { get; }
        int T { get; }
    }
}
