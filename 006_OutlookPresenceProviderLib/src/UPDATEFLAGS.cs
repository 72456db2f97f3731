namespace OutlookPresenceProviderLib
{
    // Which fields of ISTCommunicatorAdapter.UpdateContactStatus to apply; callers combine them with |.
    public enum UPDATEFLAGS
    {
        UPDATEFLAGS_USE_EXTENSION = 1,
        UPDATEFLAGS_USE_STATUS = 2
    }
}
