namespace OutlookPresenceProviderLib
{
    // Parameter types of IMessenger3 and IMessengerAdvanced; no caller names a value of them.
    public enum __MIDL___MIDL_itf_OutlookPresenceProvider_0001_0064_0001
    {
    }

    public enum __MIDL___MIDL_itf_OutlookPresenceProvider_0001_0064_0005
    {
    }

    public enum __MIDL___MIDL_itf_OutlookPresenceProvider_0002_0172_0003
    {
    }
}
