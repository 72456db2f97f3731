/*
 * Gives each kind of contact field a numeric priority, with kinds kept in separate ranges:
 * extensions and IM below 100, phones 100 to 400, other numbers from 501, speed dial 600, emails
 * from 1000, faxes from 5000, data lines from 6001, the personal list at 100000, and None at the
 * top. Aliases share a member's value, so names from other versions convert to the same number.
 */
namespace EvroTro.CAS.Definitions
{
	/// <summary>
	/// Several names share one value here, so Enum.ToString on such a value may return any of those
	/// names. Compare values, not strings.
	/// </summary>
	public enum FieldPriorityEnum : uint
	{
		#region Extensions
		Extension = 10,
		IM = 50,
		DID = 75,
		#endregion

		#region Phones
		Business = 100,
		Mobile = 200,
		/// <summary>
		/// Mobile2 sits one above Mobile, inside the phones range.
		/// </summary>
		Mobile2 = 201,
		Pager = 300,
		Home = 400,
		#endregion

		#region Numbers
		/// <summary>
		/// These values step by 10 from 501, leaving room between them. CUSTOM_FIELD_PRIORITY takes
		/// 581, just after Other.
		/// </summary>
		Primary = 501,
		Business2 = 511,
		Company = 521,
		Assistant = 531,
		Callback = 541,
		Car = 551,
		Home2 = 561,
		Other = 571,
		#endregion

		#region SpeedDial
		SpeedDial = 600,
		#endregion

		#region Emails
		Email = 1000,
		Email2 = 1001,
		Email3 = 1002,
		#endregion

		#region Faxes
		Fax = 5000,
		HomeFax = 5011,
		PrimaryFax = 5021,
		#endregion

		#region Data
		ISDN = 6001,
		Radio = 6011,
		Telex = 6021,
		TTYTDD = 6031,
		#endregion

		#region PersonalDL
		PDL = 100000,
		#endregion

		#region Not Set
		/// <summary>
		/// int.MaxValue (2147483647) fits the uint base type and stays above every other member,
		/// including 200001.
		/// </summary>
		None = int.MaxValue,
		#endregion

		// The names that callers of other versions give these values.
		FIELD_EXTENSION = Extension,
		uiLabelPreference_WORKEXT = Extension,
		FIELD_IM = IM,
		FPEST_IM = IM,
		WorkSip = IM,
		FIELD_DID = DID,
		FIELD_BUSINESS = Business,
		Work = Business,
		uiLabelPreference_WORK = Business,
		BUSINESS_FIELD_PRIORITY = Business,
		FPEST_BusinessPhone = Business,
		FIELD_MOBILE = Mobile,
		uiLabelPreference_MOBILE = Mobile,
		MOBILE_FIELD_PRIORITY = Mobile,
		FPEST_Mobile = Mobile,
		FIELD_MOBILE_2 = Mobile2,
		FIELD_PAGER = Pager,
		FPEST_Pager = Pager,
		FIELD_HOME = Home,
		HOME_FIELD_PRIORITY = Home,
		FPEST_HomePhone = Home,
		FIELD_PRIMARY = Primary,
		PRIMARY = Primary,
		FPEST_PrimaryPhone = Primary,
		FIELD_BUSINESS_2 = Business2,
		FPEST_Business2 = Business2,
		FIELD_COMPANY = Company,
		FPEST_CompanyMain = Company,
		FIELD_ASSISTANT = Assistant,
		FPEST_Assistant = Assistant,
		FIELD_CALLBACK = Callback,
		FPEST_Callback = Callback,
		FIELD_CAR = Car,
		FPEST_Car = Car,
		FIELD_HOME_2 = Home2,
		FPEST_Home2 = Home2,
		FIELD_OTHER = Other,
		uiLabelPreference_OTHER = Other,
		FPEST_OtherPhone = Other,
		FIELD_SPEED_DIAL = SpeedDial,
		FIELD_EMAIL_1 = Email,
		FPEST_Email1 = Email,
		FIELD_EMAIL_2 = Email2,
		FPEST_Email2 = Email2,
		FIELD_EMAIL_3 = Email3,
		FPEST_Email3 = Email3,
		FIELD_FAX = Fax,
		FPEST_BusinessFax = Fax,
		FIELD_HOME_FAX = HomeFax,
		FPEST_HomeFax = HomeFax,
		FIELD_PRIMARY_FAX = PrimaryFax,
		FIELD_ISDN = ISDN,
		FPEST_ISDN = ISDN,
		FIELD_RADIO = Radio,
		FPEST_Radio = Radio,
		FIELD_TELEX = Telex,
		FPEST_Telex = Telex,
		FIELD_TTYTDD = TTYTDD,
		FPEST_TTYTDD = TTYTDD,
		FIELD_PARTICIPANT_DESCRIPTION = PDL,
		PersonalList = PDL,
		Unknown = None,
		uiLabelPreference_SIZE = None,

		// Names of other versions that mean none of the values above: new values, in the gaps of the ranges above.
		CUSTOM_FIELD_PRIORITY = 581,
		/// <summary>
		/// Continues the fax step of 10 after PrimaryFax 5021.
		/// </summary>
		FPEST_OtherFax = 5031,
		/// <summary>
		/// Both lie above PDL 100000 but below None.
		/// </summary>
		Normal = 200000,
		FieldPriorityByConstant = 200001
	}
}
