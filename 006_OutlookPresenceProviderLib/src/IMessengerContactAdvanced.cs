/*
 * Declares the COM-imported advanced contact interface. It repeats both property members of
 * IMessengerContact, with the same DispId, so their vtable slots sit where the native interface
 * expects them.
 */
namespace OutlookPresenceProviderLib
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("086F69C0-2FBD-46B3-BE50-EC401AB86099"),
    TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMessengerContactAdvanced : IMessengerContact
    {
        [DispId(1542)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Property([In, ComAliasName("OutlookPresenceProviderLib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType);
        [DispId(1542)]
        void set_Property([In, ComAliasName("OutlookPresenceProviderLib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType, [In, MarshalAs(UnmanagedType.Struct)] object pvPropVal);
    }
}
