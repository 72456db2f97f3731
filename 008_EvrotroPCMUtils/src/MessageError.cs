namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// The response code of a voice mail request: 0 when it succeeded, else the server's error code.
    /// </summary>
    public enum MessageError
    {
        Success = 0,
    }
}
