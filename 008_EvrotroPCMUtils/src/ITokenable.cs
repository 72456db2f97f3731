/*
 * Contract for an object that exposes a name and an array of tokens.
 */
namespace EvroTro.PCM.Utils
{
    public interface ITokenable
    {
        string[] Tokens { get; }
        string Name { get; }
    }
}
