namespace OutlookPresenceProviderLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComImport, Guid("D8FD9D7A-C985-4C28-9F06-995F1E20B4C7")]
    public class STCommunicatorAdapterClass : ISTCommunicatorAdapter, STCommunicatorAdapter
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern void SetCommunicatorServiceProvider([In, MarshalAs(UnmanagedType.Interface)] ISTCommunicator pISTCommunicator);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern void AddContact([In] ref CONTACT pContact, [In] bool fNewContact);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void UpdateContactStatus([In, MarshalAs(UnmanagedType.BStr)] string sExt, [In] UPDATEFLAGS eUpdateFlags, [In] MISTATUS eStatus, [MarshalAs(UnmanagedType.BStr), In] string sNote, [In] bool fTagged);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RemoveContact([MarshalAs(UnmanagedType.BStr), In] string sAddress);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern void SetTraceFlag([In] bool fEnableTrace);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void UpdateContactEx([In] ref CONTACT pContact);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void UpdateContactInfo([In] ref CONTACT pContact);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetSelfContactInfo([In] ref CONTACT pContact);
    }
}
