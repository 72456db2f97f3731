namespace OutlookPresenceProviderLib
{
    // The adapter's coclass interface, implemented by STCommunicatorAdapterClass.
    public interface STCommunicatorAdapter : ISTCommunicatorAdapter
    {
    }
}
