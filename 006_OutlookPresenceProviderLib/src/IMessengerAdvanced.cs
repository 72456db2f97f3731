/*
 * Extends the messenger interface with a call that starts a conversation and one that returns
 * authentication information as a string. The runtime does not lay out inherited methods in a
 * ComImport interface's vtable. So every member of IMessenger3 is declared again here, in the same
 * order and with the same DispIds, ahead of the two new members, which then sit in the slots after
 * the inherited ones.
 */
namespace OutlookPresenceProviderLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// This Guid identifies the advanced interface on its own. QueryInterface for it succeeds only
    /// on objects that implement these added members.
    /// </summary>
    [ComImport, Guid("DA0635E8-09AF-480C-88B2-AA9FA1D9DB27"),
    TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMessengerAdvanced : IMessenger3
    {
        /// <summary>
        /// Redeclared to hold the inherited slot. Any change to IMessenger3's member list must be
        /// repeated here at the same position, or the two new members at the end move to the wrong
        /// slots.
        /// </summary>
        [DispId(1285)]
        void ViewProfile([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [DispId(1281)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object StartVoice([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [DispId(1295)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object InviteApp([In, MarshalAs(UnmanagedType.Struct)] object vContact, [In, MarshalAs(UnmanagedType.BStr)] string bstrAppID);
        [DispId(1298)]
        void SendMail([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [DispId(1293)]
        void OpenInbox();
        [DispId(1292)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SendFile([In, MarshalAs(UnmanagedType.Struct)] object vContact, [In, MarshalAs(UnmanagedType.BStr)] string bstrFileName);
        [DispId(1291)]
        void Signout();
        [DispId(1297)]
        void Signin([In] int hwndParent, [In, MarshalAs(UnmanagedType.BStr)] string bstrSigninName, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);
        [DispId(1286)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetContact([In, MarshalAs(UnmanagedType.BStr)] string bstrSigninName, [In, MarshalAs(UnmanagedType.BStr)] string bstrServiceId);
        [DispId(1287)]
        void OptionsPages([In] int hwndParent, [In] __MIDL___MIDL_itf_OutlookPresenceProvider_0001_0064_0005 mOptionPage);
        [DispId(1288)]
        void AddContact([In] int hwndParent, [In, MarshalAs(UnmanagedType.BStr)] string bstrEMail);
        [DispId(1289)]
        void FindContact([In] int hwndParent, [In, MarshalAs(UnmanagedType.BStr)] string bstrFirstName, [In, MarshalAs(UnmanagedType.BStr)] string bstrLastName, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vbstrCity, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vbstrState, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vbstrCountry);
        [DispId(1290)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object InstantMessage([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [DispId(1300)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Phone([In, MarshalAs(UnmanagedType.Struct)] object vContact, [In, ComAliasName("OutlookPresenceProviderLib.MPHONE_TYPE")] MPHONE_TYPE ePhoneNumber, [In, MarshalAs(UnmanagedType.BStr)] string bstrNumber);
        [DispId(1301)]
        void MediaWizard([In] int hwndParent);
        [DispId(1302)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Page([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [DispId(1299)]
        void AutoSignin();
        [DispId(1296)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_MyPhoneNumber([In, ComAliasName("OutlookPresenceProviderLib.MPHONE_TYPE")] MPHONE_TYPE PhoneType);
        [DispId(1306)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_MyProperty([In, ComAliasName("OutlookPresenceProviderLib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType);
        /// <summary>
        /// The get/put pair keeps the shared DispId 1306 from IMessenger3, so late binding still
        /// treats it as a single property.
        /// </summary>
        [DispId(1306)]
        void set_MyProperty([In, ComAliasName("OutlookPresenceProviderLib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType, [In, MarshalAs(UnmanagedType.Struct)] object pvPropVal);
        [DispId(1310)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object StartVideo([In, MarshalAs(UnmanagedType.Struct)] object vContact);
        [DispId(1312)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateGroup([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.Struct)] object vService);
        /// <summary>
        /// This is the last inherited slot. Only the two members below are new to this interface,
        /// so further additions belong after them.
        /// </summary>
        [DispId(1314)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Property([In] __MIDL___MIDL_itf_OutlookPresenceProvider_0001_0064_0001 ePropType);
        [DispId(1314)]
        void set_Property([In] __MIDL___MIDL_itf_OutlookPresenceProvider_0001_0064_0001 ePropType, [In, MarshalAs(UnmanagedType.Struct)] object pvPropVal);
        /// <summary>
        /// Only ConversationType is required. The five optional VARIANTs carry participants,
        /// contextual data, subject, conversation index and conversation data, and any of them can
        /// be passed as Type.Missing. Unlike the older start calls, the result comes back as a
        /// VARIANT rather than as an IDispatch.
        /// </summary>
        [DispId(0x60050000)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object StartConversation([In] __MIDL___MIDL_itf_OutlookPresenceProvider_0002_0172_0003 ConversationType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vParticipants, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vContextualData, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vSubject, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vConversationIndex, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vConversationData);
        /// <summary>
        /// Takes no arguments. The returned BSTR is converted by the marshaler into a managed
        /// string.
        /// </summary>
        [DispId(0x60050001)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAuthenticationInfo();
    }
}
