/*
 * Declares three integer enumerations whose members all have explicit values starting at 1, so the
 * default value 0 matches no member.
 */
namespace OutlookPresenceProviderLib
{
    public enum __MIDL___MIDL_itf_OutlookPresenceProvider_0002_0183_0001
    {
        
        ADDRESS_TYPE_SMTP = 1,
        
        ADDRESS_TYPE_DISPLAY_NAME = 2,
        
        ADDRESS_TYPE_EXTERNAL = 3,
    }
    public enum __MIDL___MIDL_itf_OutlookPresenceProvider_0002_0183_0002
    {
        
        CONTACT_RESOLUTION_CACHED_ONLY = 1,
        
        CONTACT_RESOLUTION_ANY = 2,
    }
    /// <summary>
    /// Each value is a distinct power of two from 1 to 32, so members can be OR-ed without overlap;
    /// for example, IM | VIDEO gives 9.
    /// </summary>
    public enum __MIDL___MIDL_itf_OutlookPresenceProvider_0002_0183_0003
    {
        
        CONVERSATION_TYPE_IM = 1,
        
        CONVERSATION_TYPE_PHONE = 2,
        
        CONVERSATION_TYPE_LIVEMEETING = 4,
        
        CONVERSATION_TYPE_AUDIO = 8,
        
        CONVERSATION_TYPE_VIDEO = 16,
        
        CONVERSATION_TYPE_PSTN = 32,
    }
}
