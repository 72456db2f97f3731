/*
 * Declares managed views of COM dual interfaces and the enums their methods take, so .NET code can
 * call presence, contact and session objects through vtable or IDispatch. Each interface is bound
 * by its Guid, not its name, and ComImport means the methods are slots in an existing layout
 * rather than new code. ISTCommunicatorAdapter receives an ISTCommunicator through
 * SetCommunicatorServiceProvider, so the two are used as a pair. The enums travel across these
 * calls as 4-byte integers.
 */
namespace OutlookPresenceProviderLib
{
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// For a ComImport dual interface, member order fixes the vtable slot each early-bound call
    /// uses, so adding, removing or reordering members here would send calls to the wrong native
    /// method.
    /// </summary>
    [Guid("53A5023D-6872-454A-9A4F-827F18CFBE02")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMessengerContactResolution
    {
        /// <summary>
        /// The string result comes back as a BSTR; ComAliasName only records the type-library alias
        /// of each enum argument and does not change how it is marshaled.
        /// </summary>
        [DispId(0x60020000)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveContact([In] [ComAliasName("OutlookPresenceProviderLib.ADDRESS_TYPE")] ADDRESS_TYPE AddressType, [In] [ComAliasName("OutlookPresenceProviderLib.CONTACT_RESOLUTION_TYPE")] CONTACT_RESOLUTION_TYPE ResolutionType, [In] [MarshalAs(UnmanagedType.BStr)] string bstrAddress);
    }

    [Guid("E7479A0D-BB19-44A5-968F-6F41D93EE0BC")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IMessengerContacts : IEnumerable
    {
        /// <summary>
        /// DispId 0 is DISPID_VALUE, which together with DefaultMember("Item") makes Item the
        /// default member for late-bound callers such as contacts(3).
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([In] int Index);
        [DispId(0x701)]
        void Remove([MarshalAs(UnmanagedType.IDispatch), In] object pMContact);
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM; the custom marshaler wraps the native IEnumVARIANT in an
        /// IEnumerator so foreach works, and "new" hides the inherited IEnumerable.GetEnumerator so
        /// this slot is used.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    [Guid("7C95459B-C8E7-4605-B641-45EB06866659")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMessengerPrivate
    {
        /// <summary>
        /// The int array crosses as a SAFEARRAY of VT_I4 in both directions, so the callee can
        /// replace the array the caller passed in.
        /// </summary>
        [DispId(0x580)]
        void EnableAlertEvents([Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4), In] ref int[] ppsaSiteIds);
        /// <summary>
        /// UnmanagedType.Struct on an object parameter marshals it as a VARIANT, so vService may
        /// hold any VARIANT-compatible value.
        /// </summary>
        [DispId(0x581)]
        void AddContact([MarshalAs(UnmanagedType.BStr), In] string bstrSiginName, [In, MarshalAs(UnmanagedType.Struct)] object vService);
    }

    [Guid("2E50547B-A8AA-4F60-B57E-1F414711007B")]
    [DefaultMember("Item")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMessengerServices : IEnumerable
    {
        /// <summary>
        /// Same default-member and enumerator pattern as IMessengerContacts, so services can be
        /// indexed or iterated with foreach.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([In] int Index);
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    [ComImport, Guid("D6B0E4C8-FAD6-4885-B271-0DC5A584ADF8"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMessengerWindow
    {
        [DispId(0x805)]
        void Close();
        [DispId(0x806)]
        void Show();
    }

    /// <summary>
    /// DefaultMember names CreateSession, matching its DispId 0, so invoking the object itself
    /// late-bound creates a session.
    /// </summary>
    [Guid("305D86C6-6896-4099-91F5-CB7BA7733563"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), DefaultMember("CreateSession"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComImport]
    public interface IMsgrSessionManager
    {
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(0)]
        object CreateSession();
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1)]
        object GetLaunchingSession([In] int lProcessID);
        /// <summary>
        /// All five arguments go in only; ulFlags is passed as a plain 32-bit integer.
        /// </summary>
        [DispId(2)]
        void RegisterApplication([In, MarshalAs(UnmanagedType.BStr)] string bstrAppGUID, [In, MarshalAs(UnmanagedType.BStr)] string bstrAppName, [In, MarshalAs(UnmanagedType.BStr)] string bstrAppURL, [In, MarshalAs(UnmanagedType.BStr)] string bstrPath, [In] int ulFlags);
        [DispId(3)]
        void UnRegisterApplication([MarshalAs(UnmanagedType.BStr), In] string bstrAppGUID);
    }

    /// <summary>
    /// FNonExtensible tells IDispatch clients that no members are added at run time, so names
    /// outside this list fail to bind.
    /// </summary>
    [Guid("2004F42F-8CDC-4E2A-9B3E-C7B33BCC3B65"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsDual), ComImport]
    public interface ISTCommunicator
    {
        [DispId(1)]
        void MakeCall([In, MarshalAs(UnmanagedType.BStr)] string sNumber, [MarshalAs(UnmanagedType.BStr), In] string sName);
        /// <summary>
        /// phWndIM is an out int that the callee fills, so its starting value is ignored.
        /// </summary>
        [DispId(3)]
        void SendIM([MarshalAs(UnmanagedType.Struct), In] object vParticipants, out int phWndIM);
        [DispId(4)]
        void Tag([MarshalAs(UnmanagedType.BStr), In] string sNumber, [MarshalAs(UnmanagedType.BStr)] string sIMAddress, [MarshalAs(UnmanagedType.BStr), In] string sName, [In] bool fTag);
        /// <summary>
        /// pContact is out only, so the callee must fill the whole CONTACT before returning.
        /// </summary>
        [DispId(5)]
        void GetContact([MarshalAs(UnmanagedType.BStr), In] string sAddress, out CONTACT pContact);
        [DispId(9)]
        void Trace([In, MarshalAs(UnmanagedType.BStr)] string sMessage);
        [DispId(10)]
        void HasValidIMAccount(out bool pfValidIMAccount);
        [DispId(12)]
        void GetStatusDescription([In] MISTATUS eStatus, [MarshalAs(UnmanagedType.BStr)] out string sDescription);
        [DispId(14)]
        void ContactRemoved([In, MarshalAs(UnmanagedType.BStr)] string sAddress, [In, MarshalAs(UnmanagedType.BStr)] string sExt);
    }

    [Guid("78B7D4CF-1BCE-4375-A8D4-5C5320CE5B42"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISTCommunicatorAdapter
    {
        /// <summary>
        /// The interface pointer passed here is the channel the adapter holds for calling
        /// ISTCommunicator methods back.
        /// </summary>
        [DispId(1)]
        void SetCommunicatorServiceProvider([In, MarshalAs(UnmanagedType.Interface)] ISTCommunicator pISTCommunicator);
        /// <summary>
        /// The contact is passed by reference but marked In only.
        /// </summary>
        [DispId(2)]
        void AddContact([In] ref CONTACT pContact, [In] bool fNewContact);
        [DispId(3)]
        void UpdateContactStatus([MarshalAs(UnmanagedType.BStr), In] string sExt, [In] UPDATEFLAGS eUpdateFlags, [In] MISTATUS eStatus, [MarshalAs(UnmanagedType.BStr), In] string sNote, [In] bool fTagged);
        [DispId(4)]
        void RemoveContact([MarshalAs(UnmanagedType.BStr), In] string sAddress);
        [DispId(5)]
        void SetTraceFlag([In] bool fEnableTrace);
        [DispId(6)]
        void UpdateContactEx([In] ref CONTACT pContact);
        [DispId(7)]
        void UpdateContactInfo([In] ref CONTACT pContact);
        [DispId(8)]
        void SetSelfContactInfo([In] ref CONTACT pContact);
    }

    /// <summary>
    /// INVALID_PROPERTY is -1, so code testing a property value must not assume it is non-negative.
    /// </summary>
    public enum MCONTACTPROPERTY
    {
        MCONTACTPROP_EMAIL = 1,
        MCONTACTPROP_GROUPS_PROPERTY = 0,
        MCONTACTPROP_INVALID_PROPERTY = -1
    }

    /// <summary>
    /// There is no Flags attribute and the values overlap bitwise, for example 0x300 equals 0x100 |
    /// 0x200, so test states with equality rather than bit masks.
    /// </summary>
    public enum MISTATUS
    {
        MISTATUS_ALLOW_URGENT_INTERRUPTIONS = 0x92,
        MISTATUS_AWAY = 0x22,
        MISTATUS_BE_RIGHT_BACK = 14,
        MISTATUS_BUSY = 10,
        MISTATUS_CUSTOM = 0xb2,
        MISTATUS_DO_NOT_DISTURB = 0x72,
        MISTATUS_IDLE = 0x12,
        MISTATUS_IN_A_CONFERENCE = 130,
        MISTATUS_IN_A_MEETING = 0x52,
        MISTATUS_INVISIBLE = 6,
        MISTATUS_LOCAL_CONNECTING_TO_SERVER = 0x200,
        MISTATUS_LOCAL_DISCONNECTING_FROM_SERVER = 0x400,
        MISTATUS_LOCAL_FINDING_SERVER = 0x100,
        MISTATUS_LOCAL_SYNCHRONIZING_WITH_SERVER = 0x300,
        MISTATUS_MAY_BE_AVAILABLE = 0xa2,
        MISTATUS_OFFLINE = 1,
        MISTATUS_ON_THE_PHONE = 50,
        MISTATUS_ONLINE = 2,
        MISTATUS_OUT_OF_OFFICE = 0x62,
        MISTATUS_OUT_TO_LUNCH = 0x42,
        MISTATUS_UNKNOWN = 0,
        // The names of the adapter version that 009 uses, on the states above.
        DISPID_eMoffline = MISTATUS_OFFLINE,
        DISPID_eMonline = MISTATUS_ONLINE,
        DISPID_eMbusy = MISTATUS_BUSY,
        DISPID_eMberightback = MISTATUS_BE_RIGHT_BACK,
        DISPID_eMidle = MISTATUS_IDLE,
        DISPID_eMaway = MISTATUS_AWAY,
        DISPID_eMdonotdisturb = MISTATUS_DO_NOT_DISTURB,
        DISPID_eMinameeting = MISTATUS_IN_A_MEETING,
        DISPID_eMawayfromcomputer = MISTATUS_OUT_OF_OFFICE,
        DISPID_eMpresenting = MISTATUS_IN_A_CONFERENCE,
        DISPID_eMminimized = MISTATUS_MAY_BE_AVAILABLE
    }

    /// <summary>
    /// ALL is -1 and lies outside the 0 to 3 range of the concrete phone types, so a bounds check
    /// on the concrete types rejects it.
    /// </summary>
    public enum MPHONE_TYPE
    {
        MPHONE_TYPE_ALL = -1,
        MPHONE_TYPE_CUSTOM = 3,
        MPHONE_TYPE_HOME = 0,
        MPHONE_TYPE_MOBILE = 2,
        MPHONE_TYPE_WORK = 1
    }

    /// <summary>
    /// INBOX is 0, which is also the default value of an uninitialized MUAFOLDER field.
    /// </summary>
    public enum MUAFOLDER
    {
        MUAFOLDER_ALL_OTHER_FOLDERS = 1,
        MUAFOLDER_INBOX = 0
    }
}
