namespace TalvaLix
{
    // The engine's coclass interface: its methods (IEMBaseAx) and its events (_IEMBaseAxEvents_Event).
    public interface EMMgcp : IEMBaseAx, _IEMBaseAxEvents_Event
    {
    }
}
