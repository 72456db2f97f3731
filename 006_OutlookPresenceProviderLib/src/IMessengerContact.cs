/*
 * Declares the COM-imported dual interface for a messenger contact. Its properties are read and
 * written as VARIANTs keyed by MCONTACTPROPERTY, through one get/put pair that shares DispId 1542.
 */
namespace OutlookPresenceProviderLib
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("E7479A0F-BB19-44A5-968F-6F41D93EE0BC"),
    TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMessengerContact
    {
        [DispId(1542)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Property([In, ComAliasName("OutlookPresenceProviderLib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType);
        [DispId(1542)]
        void set_Property([In, ComAliasName("OutlookPresenceProviderLib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType, [In, MarshalAs(UnmanagedType.Struct)] object pvPropVal);
    }
}
