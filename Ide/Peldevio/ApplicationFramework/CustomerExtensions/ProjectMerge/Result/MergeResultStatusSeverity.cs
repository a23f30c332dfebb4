using System;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result
{
	/// <summary>
	/// Provides enumeration on overall status of merge process. 
	/// </summary>
	[Flags]
	public enum MergeResultStatusSeverity
	{
		/// <summary>
		/// No severity added yet: the status a merge result starts with.
		/// </summary>
		Null = 0,

		/// <summary>
		/// Status that the merge completed fine.
		/// </summary>
		Success = 0,

		/// <summary>
		/// Merge result has information that the merge tool wants to convey to the user.
		/// </summary>
		Info = 1,

		Information = Info,

		/// <summary>
		/// Merge result has indicated that project file conflict was found.
		/// </summary>
		Conflict = 1 << 1,

		/// <summary>
		/// Merge result has indicated that it encountered a warning while merging.
		/// </summary>
		Warning = 1 << 2,

		/// <summary>
		/// Merge result has indicated that it encountered an error while merging and fail is the result of merge.
		/// </summary>
		Error = 1 << 3,

		/// <summary>
		/// Merge result has indicated an error that stops the merge; reported as an error.
		/// </summary>
		CriticalError = 1 << 4
	}
}
