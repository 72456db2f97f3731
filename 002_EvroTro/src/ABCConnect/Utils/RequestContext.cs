/*
 * Base request context; InvalidateTicket is a no-op unless overridden.
 */
namespace EvroTro.ABCConnect.Utils
{
    public class RequestContext
    {
        public virtual void InvalidateTicket() { }
    }
}
