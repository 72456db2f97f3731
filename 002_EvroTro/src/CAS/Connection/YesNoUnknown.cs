namespace EvroTro.CAS.Connection
{
	/// <summary>
	/// A tri-state variable as to whether a network resource is available or not.  We want to represent the
	/// "I don't know" state.
	/// </summary>
	public enum YesNoUnknown
	{
		Unknown = -1,
		No = 0,
		Yes = 1
	};
}
