/*
 * Declares five format values; the first, numbered 0, is the enum's default.
 */
namespace TalvaLix
{
    public enum tVideoFormat
    {
        VIDEOFORMAT_AUTOMATIC,
        VIDEOFORMAT_QCIF,
        VIDEOFORMAT_CIF,
        VIDEOFORMAT_SQVGA,
        VIDEOFORMAT_QVGA
    }
}
