/*
 * Declares PDLUpdateHandler, which takes the sender and an UpdatePDLEventArgs.
 */
namespace EvroTro.PCM.Utils
{
    public delegate void PDLUpdateHandler(object sender, UpdatePDLEventArgs e);
}
