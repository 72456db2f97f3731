/*
 * Declares three mode values, numbered 0 to 2 in declaration order.
 */
namespace TalvaLix
{
    public enum tRFC2833Mode
    {
        RFC2833MODE_NORMAL,
        RFC2833MODE_FORCE,
        RFC2833MODE_EXCLUDEG711
    }
}
