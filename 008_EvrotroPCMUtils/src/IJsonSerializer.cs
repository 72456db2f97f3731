/*
 * Contract for objects that expose their content as a JSON string that can be both read and
 * written.
 */
namespace EvroTro.PCM.Utils
{
    public interface IJsonSerializer
    {
        string JsonStr { get; set; }
    }
}
