/*
 * Web conference kinds; None is zero, so an unset field means no conference type.
 */
namespace EvroTro.PCM.Utils
{
    public enum WebConferenceType
    {
        None,
        Legacy,
        EvroTroUCB
    }
}
