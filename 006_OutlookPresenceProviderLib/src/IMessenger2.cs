namespace OutlookPresenceProviderLib
{
    // The base interface IMessenger3 names; IMessenger3 declares its own members again, as
    // IMessengerAdvanced does for IMessenger3.
    public interface IMessenger2
    {
    }
}
