// Stand-in for Outlook's interop assembly (see Application.cs): contacts.
using Newtonsoft.Json.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// A contact of the store file: its "EntryID" and its properties by name; a property it does not
    /// give reads as an empty string, as in Outlook.
    /// </summary>
    public partial class ContactItem : StoreItem
    {
        internal ContactItem(string sEntryID, JObject properties)
            : base(sEntryID, properties)
        {
        }

        private string Get(string sName)
        {
            return (string)Properties[sName] ?? string.Empty;
        }

        internal override OlDefaultFolders DefaultFolder => OlDefaultFolders.olFolderContacts;

        public string FirstName => Get(nameof(FirstName));
        public string MiddleName => Get(nameof(MiddleName));
        public string LastName => Get(nameof(LastName));
        public string CompanyName => Get(nameof(CompanyName));
        public string Categories => Get(nameof(Categories));
        public string Department => Get(nameof(Department));
        public string JobTitle => Get(nameof(JobTitle));
        public string BusinessAddress => Get(nameof(BusinessAddress));
        public string BusinessAddressStreet => Get(nameof(BusinessAddressStreet));
        public string BusinessAddressCity => Get(nameof(BusinessAddressCity));
        public string BusinessAddressState => Get(nameof(BusinessAddressState));
        public string BusinessAddressCountry => Get(nameof(BusinessAddressCountry));
        public string BusinessAddressPostalCode => Get(nameof(BusinessAddressPostalCode));
        public string HomeAddress => Get(nameof(HomeAddress));
        public string HomeAddressStreet => Get(nameof(HomeAddressStreet));
        public string HomeAddressCity => Get(nameof(HomeAddressCity));
        public string HomeAddressState => Get(nameof(HomeAddressState));
        public string HomeAddressCountry => Get(nameof(HomeAddressCountry));
        public string HomeAddressPostalCode => Get(nameof(HomeAddressPostalCode));
        public string OtherAddress => Get(nameof(OtherAddress));
        public string OtherAddressStreet => Get(nameof(OtherAddressStreet));
        public string OtherAddressCity => Get(nameof(OtherAddressCity));
        public string OtherAddressState => Get(nameof(OtherAddressState));
        public string OtherAddressCountry => Get(nameof(OtherAddressCountry));
        public string OtherAddressPostalCode => Get(nameof(OtherAddressPostalCode));
        public string Email1Address { get => Get(nameof(Email1Address)); set => Properties[nameof(Email1Address)] = value; }
        public string Email1AddressType => Get(nameof(Email1AddressType));
        public string Email2Address => Get(nameof(Email2Address));
        public string Email2AddressType => Get(nameof(Email2AddressType));
        public string Email3Address => Get(nameof(Email3Address));
        public string Email3AddressType => Get(nameof(Email3AddressType));
        public string IMAddress => Get(nameof(IMAddress));
        public string BusinessTelephoneNumber { get => Get(nameof(BusinessTelephoneNumber)); set => Properties[nameof(BusinessTelephoneNumber)] = value; }
        public string Business2TelephoneNumber => Get(nameof(Business2TelephoneNumber));
        public string HomeTelephoneNumber => Get(nameof(HomeTelephoneNumber));
        public string Home2TelephoneNumber => Get(nameof(Home2TelephoneNumber));
        public string MobileTelephoneNumber => Get(nameof(MobileTelephoneNumber));
        public string PagerNumber => Get(nameof(PagerNumber));
        public string BusinessFaxNumber => Get(nameof(BusinessFaxNumber));
        public string CarTelephoneNumber => Get(nameof(CarTelephoneNumber));
        public string CallbackTelephoneNumber => Get(nameof(CallbackTelephoneNumber));
        public string AssistantTelephoneNumber => Get(nameof(AssistantTelephoneNumber));
        public string CompanyMainTelephoneNumber => Get(nameof(CompanyMainTelephoneNumber));
        public string HomeFaxNumber => Get(nameof(HomeFaxNumber));
        public string ISDNNumber => Get(nameof(ISDNNumber));
        public string OtherFaxNumber => Get(nameof(OtherFaxNumber));
        public string OtherTelephoneNumber => Get(nameof(OtherTelephoneNumber));
        public string RadioTelephoneNumber => Get(nameof(RadioTelephoneNumber));
        public string TelexNumber => Get(nameof(TelexNumber));
        public string TTYTDDTelephoneNumber => Get(nameof(TTYTDDTelephoneNumber));
        public string PrimaryTelephoneNumber => Get(nameof(PrimaryTelephoneNumber));
    }
}
