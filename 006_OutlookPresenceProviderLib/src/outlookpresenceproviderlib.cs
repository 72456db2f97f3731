/*
 * Declares the managed view of two COM dispatch event interfaces, plus one delegate type for each
 * event method, covering group, contact, IM window, sign-in, status, property, phone, unread-mail,
 * lock and alert notifications. Both interfaces are ComImport and IDispatch-only, so the event
 * source reaches a sink through IDispatch::Invoke, and each call is matched by the DispId on the
 * method, not by member order. The GUID on each interface is the interface ID a sink advertises
 * when it connects. IDispatch pointers, BSTRs and VARIANTs are marshalled into object, string and
 * boxed values before a handler runs. The delegates repeat the method signatures for managed
 * subscribers and are kept out of COM.
 */
namespace OutlookPresenceProviderLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Event interface whose 26 methods use DispIds 1024 through 1050 with only 1040 skipped; 1040
    /// is OnAlertReceived on DMessengerPrivateEvents, so the two interfaces together fill that
    /// range. A C# sink class must implement all 26 methods even for events it ignores. FHidden
    /// marks the interface as hidden in type library browsers. Changing a GUID or DispId breaks the
    /// match with the source without any compile error.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("C9A6A6B6-9BC1-43A5-B06B-E58874EEBC96")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface DMessengerEvents {
        
        /// <summary>
        /// hr is an int status in HRESULT form: by COM convention a negative value reports failure
        /// and zero or above reports success. pMGroup arrives as a runtime callable wrapper around
        /// an IDispatch pointer, so its members can only be reached through late binding or a cast
        /// to a matching interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1045)]
        void OnGroupAdded([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMGroup);
        
        /// <summary>
        /// Same parameters as OnGroupAdded. Only DispId 1046 versus 1045 decides which of the two
        /// methods the source calls, so those numbers must not be swapped.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1046)]
        void OnGroupRemoved([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMGroup);
        
        /// <summary>
        /// Unlike the friendly-name events, no previous name is passed here. Any name a handler
        /// needs must be read from pMGroup itself.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1047)]
        void OnGroupNameChanged([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMGroup);
        
        /// <summary>
        /// Both object parameters marshal as IDispatch, so swapping pMGroup and pMContact would
        /// still compile. It would then hand the group where the contact is expected, because the
        /// arguments bind by position.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1048)]
        void OnContactAddedToGroup([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMGroup, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact);
        
        /// <summary>
        /// Mirrors OnContactAddedToGroup with DispId 1049 and the same group-then-contact order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1049)]
        void OnContactRemovedFromGroup([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMGroup, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact);
        
        /// <summary>
        /// The IM window events, DispIds 1041 to 1044, carry no hr status, so nothing in the
        /// arguments reports failure.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1041)]
        void OnIMWindowCreated([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pIMWindow);
        
        /// <summary>
        /// The runtime reuses one wrapper for each COM object identity within an app domain. A
        /// handler can therefore match this call to an earlier OnIMWindowCreated by comparing
        /// pIMWindow references.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1042)]
        void OnIMWindowDestroyed([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pIMWindow);
        
        /// <summary>
        /// The order here is contact first, then window. This is the reverse of the group events,
        /// which pass the group before the contact.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1043)]
        void OnIMWindowContactAdded([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pIMWindow);
        
        /// <summary>
        /// Same contact-then-window order as OnIMWindowContactAdded, using DispId 1044.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1044)]
        void OnIMWindowContactRemoved([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pIMWindow);
        
        /// <summary>
        /// Takes no arguments and no status, so a handler gets only the fact that DispId 1032 was
        /// invoked.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1032)]
        void OnAppShutdown();
        
        /// <summary>
        /// The single hr argument is the only result given for the sign-in. There is no object
        /// parameter to inspect.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1024)]
        void OnSignin([System.Runtime.InteropServices.InAttribute()] int hr);
        
        /// <summary>
        /// Unlike OnSignin, no status is passed, so a sign-out event carries no success or failure
        /// code.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1025)]
        void OnSignout();
        
        /// <summary>
        /// DispId 1026 and this exact signature also appear on
        /// DMessengerPrivateEvents.OnContactListAdd. The two do not clash because each interface
        /// has its own dispatch table.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1026)]
        void OnContactListAdd([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact);
        
        /// <summary>
        /// Same shape as OnContactListAdd, with DispId 1027.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1027)]
        void OnContactListRemove([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact);
        
        /// <summary>
        /// Only the previous friendly name arrives, as a BSTR marshalled to string. A handler that
        /// needs the current name must fetch it separately.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1029)]
        void OnMyFriendlyNameChange([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPrevFriendlyName);
        
        /// <summary>
        /// MISTATUS is passed with no MarshalAs attribute, so it crosses as its underlying integer
        /// value. An integer the enum does not define still arrives, cast to MISTATUS.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1031)]
        void OnMyStatusChange([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] MISTATUS mMyStatus);
        
        /// <summary>
        /// Carries no hr, unlike OnMyPropertyChange. ComAliasName only records the type library
        /// alias of the parameter type and does not change how the value is marshalled.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1038)]
        void OnMyPhoneChange([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.MPHONE_TYPE")] MPHONE_TYPE PhoneType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrNumber);
        
        /// <summary>
        /// UnmanagedType.Struct on an object parameter means a VARIANT. vPropVal arrives as a boxed
        /// value whose runtime type follows the VARIANT's type, so a handler must test the type
        /// before casting. A wrong cast throws InvalidCastException.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1033)]
        void OnMyPropertyChange([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vPropVal);
        
        /// <summary>
        /// Contact first, then the BSTR previous name. As with OnMyFriendlyNameChange, the new name
        /// is not passed.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1028)]
        void OnContactFriendlyNameChange([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPrevFriendlyName);
        
        /// <summary>
        /// Takes no hr, unlike OnMyStatusChange at DispId 1031, so a contact status change carries
        /// no status code.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1030)]
        void OnContactStatusChange([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact, [System.Runtime.InteropServices.InAttribute()] MISTATUS mStatus);
        
        /// <summary>
        /// Combines a contact wrapper with the same property-type and VARIANT pair as
        /// OnMyPropertyChange. The same type check on vPropVal applies.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1034)]
        void OnContactPropertyChange([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vPropVal);
        
        /// <summary>
        /// pBoolBlock is passed by value and, with no MarshalAs, crosses as a VARIANT_BOOL.
        /// Assigning to it inside a handler sends nothing back to the source.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1035)]
        void OnContactBlockChange([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] bool pBoolBlock);
        
        /// <summary>
        /// Same by-value bool pattern as OnContactBlockChange, using DispId 1036.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1036)]
        void OnContactPagerChange([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] bool pBoolPage);
        
        /// <summary>
        /// The contact-side counterpart of OnMyPhoneChange. It adds an hr status and the contact
        /// wrapper ahead of the phone type and number.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1037)]
        void OnContactPhoneChange([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.MPHONE_TYPE")] MPHONE_TYPE PhoneType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrNumber);
        
        /// <summary>
        /// This is the only method on this interface with an In/Out parameter. The incoming
        /// pBoolfEnableDefault value is visible to the handler, and whatever the handler leaves in
        /// it is copied back to the source after the call. A handler that never assigns it returns
        /// the value unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1039)]
        void OnUnreadEmailChange([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.MUAFOLDER")] MUAFOLDER mFolder, [System.Runtime.InteropServices.InAttribute()] int cUnreadEmail, [System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.InAttribute()] ref bool pBoolfEnableDefault);
        
        /// <summary>
        /// The two BSTR addresses are marshalled separately, so either may arrive null or empty
        /// independently. AddressType is passed as the underlying value of ADDRESS_TYPE.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1050)]
        void OnContactResolved([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.ADDRESS_TYPE")] ADDRESS_TYPE AddressType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrAddress, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrIMAddress);
    }
    
    /// <summary>
    /// A second event interface with its own IID. It carries only FDispatchable, without the
    /// FHidden flag used on DMessengerEvents. Its five DispIds are 145, 146, 147, 1040 and 1026.
    /// The last repeats DMessengerEvents.OnContactListAdd, so a sink implementing both interfaces
    /// gets two separate methods that share that number.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("D21454F8-43E3-4D64-B1E3-84911BAF207D")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface DMessengerPrivateEvents {
        
        /// <summary>
        /// OnLockChallenge and OnLockResult both carry an int lCookie. This gives a handler a value
        /// it can compare to pair a result with an earlier challenge.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(145)]
        void OnLockChallenge([System.Runtime.InteropServices.InAttribute()] int lCookie, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrChallenge);
        
        /// <summary>
        /// fSucceed crosses as a VARIANT_BOOL by value, so it is input only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(146)]
        void OnLockResult([System.Runtime.InteropServices.InAttribute()] int lCookie, [System.Runtime.InteropServices.InAttribute()] bool fSucceed);
        
        /// <summary>
        /// The single by-value bool is the whole payload. The call returns nothing to the source.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(147)]
        void OnLockEnable([System.Runtime.InteropServices.InAttribute()] bool fEnable);
        
        /// <summary>
        /// Uses the same In/Out bool pattern as OnUnreadEmailChange. The handler's final value of
        /// pBoolfEnableDefault is copied back to the source after the call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1040)]
        void OnAlertReceived([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrAlert, [System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.InAttribute()] ref bool pBoolfEnableDefault);
        
        /// <summary>
        /// Same DispId 1026 and parameters as DMessengerEvents.OnContactListAdd. Code handling both
        /// interfaces may forward each to one shared routine.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1026)]
        void OnContactListAdd([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact);
    }
    
    /// <summary>
    /// Each delegate copies one interface method's parameter list, including its marshalling
    /// attributes, and is named interface_method plus EventHandler. ComVisible(false) keeps them
    /// out of any exported type library. The MarshalAs attributes only take effect if a delegate is
    /// itself passed to unmanaged code; a managed invocation ignores them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnGroupAddedEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMGroup);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnGroupRemovedEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMGroup);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnGroupNameChangedEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMGroup);
    
    /// <summary>
    /// The group-then-contact order is kept as it is on the interface method. Subscribers written
    /// against this delegate see the same positions.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnContactAddedToGroupEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMGroup, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnContactRemovedFromGroupEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMGroup, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact);
    
    /// <summary>
    /// The four IM window delegates take no hr, matching their interface methods.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnIMWindowCreatedEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pIMWindow);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnIMWindowDestroyedEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pIMWindow);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnIMWindowContactAddedEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pIMWindow);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnIMWindowContactRemovedEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pIMWindow);
    
    /// <summary>
    /// No parameters, so combined multicast handlers simply run in subscription order with nothing
    /// passed between them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnAppShutdownEventHandler();
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnSigninEventHandler([System.Runtime.InteropServices.InAttribute()] int hr);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnSignoutEventHandler();
    
    /// <summary>
    /// Identical in signature to DMessengerPrivateEvents_OnContactListAddEventHandler. Because
    /// delegate types are not interchangeable, a method group can be converted to either, but an
    /// instance of one cannot be assigned to the other.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnContactListAddEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnContactListRemoveEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnMyFriendlyNameChangeEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPrevFriendlyName);
    
    /// <summary>
    /// The status enum is passed by value, so one subscriber cannot change what the next one
    /// receives.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnMyStatusChangeEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] MISTATUS mMyStatus);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnMyPhoneChangeEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.MPHONE_TYPE")] MPHONE_TYPE PhoneType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrNumber);
    
    /// <summary>
    /// vPropVal keeps the VARIANT-as-object form, so subscribers must type-check the boxed value
    /// just as sink methods do.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnMyPropertyChangeEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vPropVal);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnContactFriendlyNameChangeEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPrevFriendlyName);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnContactStatusChangeEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact, [System.Runtime.InteropServices.InAttribute()] MISTATUS mStatus);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnContactPropertyChangeEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.MCONTACTPROPERTY")] MCONTACTPROPERTY ePropType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vPropVal);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnContactBlockChangeEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] bool pBoolBlock);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnContactPagerChangeEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] bool pBoolPage);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnContactPhoneChangeEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pContact, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.MPHONE_TYPE")] MPHONE_TYPE PhoneType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrNumber);
    
    /// <summary>
    /// For a multicast instance, the ref bool passes through each handler in turn. Each handler
    /// sees the value left by the one before, and the last write is what the caller reads
    /// afterwards.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnUnreadEmailChangeEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.MUAFOLDER")] MUAFOLDER mFolder, [System.Runtime.InteropServices.InAttribute()] int cUnreadEmail, [System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.InAttribute()] ref bool pBoolfEnableDefault);
    
    /// <summary>
    /// Both address strings are kept as separate parameters, matching OnContactResolved position
    /// for position.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerEvents_OnContactResolvedEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("OutlookPresenceProviderLib.ADDRESS_TYPE")] ADDRESS_TYPE AddressType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrAddress, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrIMAddress);
    
    /// <summary>
    /// The lock challenge delegate keeps lCookie first, as the interface method does. Subscribers
    /// that pair challenges with results rely on that position.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerPrivateEvents_OnLockChallengeEventHandler([System.Runtime.InteropServices.InAttribute()] int lCookie, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrChallenge);
    
    /// <summary>
    /// Shares the int lCookie parameter with the challenge delegate above.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerPrivateEvents_OnLockResultEventHandler([System.Runtime.InteropServices.InAttribute()] int lCookie, [System.Runtime.InteropServices.InAttribute()] bool fSucceed);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerPrivateEvents_OnLockEnableEventHandler([System.Runtime.InteropServices.InAttribute()] bool fEnable);
    
    /// <summary>
    /// Same ref bool chaining as the unread-mail delegate. With several subscribers, the final
    /// handler's assignment wins.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerPrivateEvents_OnAlertReceivedEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrAlert, [System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.InAttribute()] ref bool pBoolfEnableDefault);
    
    /// <summary>
    /// Duplicates the DMessengerEvents contact-list-add delegate signature, under the private
    /// interface's name.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void DMessengerPrivateEvents_OnContactListAddEventHandler([System.Runtime.InteropServices.InAttribute()] int hr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pMContact);
}
