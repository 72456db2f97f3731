/*
 * RequestContext subclass whose InvalidateTicket does nothing; it holds private boot info and a
 * user token.
 */
namespace EvroTro.ABCConnect.Utils
{
    public class BootstrapRequestContext_old : RequestContext
    {
        private BootstrapResponseInfo m_bootstrapResponseInfo;
        private object m_userToken;
        public override void InvalidateTicket() {}
    }
}
