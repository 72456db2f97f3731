/*
 * Two delegates that take only the sender, one for upload completion and one for upload errors.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void UploadCompleteEventHandler(object sender);
    public delegate void UploadError(object sender);
}
