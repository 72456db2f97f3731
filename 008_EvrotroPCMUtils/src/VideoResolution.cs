/*
 * Resolution tiers with explicit values: None 0, Standard 1, High 2.
 */
namespace EvroTro.PCM.Utils
{
    public enum VideoResolution
    {
        None = 0,
        Standard = 1,
        High = 2
    }
}
