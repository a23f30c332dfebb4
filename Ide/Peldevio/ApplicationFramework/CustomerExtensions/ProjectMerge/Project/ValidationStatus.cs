using System;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
	/// <summary>
	/// Values are bit flags and may be combined; Valid is zero, meaning no flag set.
	/// </summary>
	[Flags]
	public enum ValidationStatus
    {
		Valid = 0x00,
		GenerateError = 0x01,
		SuppressMerge = 0x02, 
		CloseAndReopen = 0x04,
		// The pre-merge validator's results: Passed sets no flag, the others stop the merge.
		Warning = 0x08,
		ConflictingDictionary = 0x10,
		VersionOrPathMissmatch = 0x20,
		None = Valid,
		Passed = Valid
	}
}
