namespace EvroTro.CAS.Toolkit.Definitions
{
	/// <summary>
	/// Call handling modes as the CAS toolkit names them.
	/// </summary>
	public enum ECallHandlingMode
	{
		eAvailable,
		eBusy,
		eNotAvailable,
		eVariable,
		eDoNotDisturb
	}
}
