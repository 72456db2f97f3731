/*
 * Transport protocols, stored as long; Unknown is zero and is the default value.
 */
namespace EvroTro.PCM.Utils
{
    public enum IMTransportProtocol : long
    {
        Unknown,
        TCP,
        UDP,
        HTTPS,
        Custom,
        TLS
    }
}
