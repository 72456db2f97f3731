namespace EvroTro.CAS.Definitions
{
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
		Mobile2 = 201,
		Pager = 300,
		Home = 400,
		#endregion

		#region Numbers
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
		None = int.MaxValue
		#endregion
	}
}
