using System;

namespace EvroTro.CAS.Definitions
{
	[Flags]
	public enum FlagsFindFieldResults : uint
	{
		findFieldResultsNames					= 0x00000000,
		findFieldResultsIM						= 0x00000001,
		findFieldResultsEmail					= 0x00000002,
		findFieldResultsCompanyNames			= 0x00000008,
		findFieldResultsDepartments				= 0x00000010,
		findFieldResultsExtensions				= 0x00000020,
		findFieldResultsNonExtensionNumbers		= 0x00000040,
		findFieldResultsMailboxes				= 0x00000080,
		findFieldResultsSourceTypes				= 0x00000100,
		findFieldResultsSourceNames				= 0x00000200,
		findFieldResultsFeatures				= 0x00000400,
		findFieldResultsDetailFlags				= 0x00000800,
		findFieldResultsReservedNid				= 0x80000000,
		findFieldResultsAll						= 0xFFFFFFFF,

		// The names that callers of other versions give these values.
		IM = findFieldResultsIM,
		CompanyName = findFieldResultsCompanyNames,
		DepartmentName = findFieldResultsDepartments,
		Extension = findFieldResultsExtensions,
		ContactPoints = findFieldResultsNonExtensionNumbers,
		Mailbox = findFieldResultsMailboxes,
		All = findFieldResultsAll,

		// Names of other versions that mean none of the flags above: unused bits.
		GenericContactOtherItem = 0x00001000,
		ExtensionDetails = 0x00002000
	}
}
