namespace Core.Api.ProjectValidation
{
	/// <summary>
	/// One check of the project, run before a build.
	/// </summary>
	public interface IProjectValidator
	{
		/// <summary>
		/// Validates the project and reports what it finds; returns false when the project fails the check.
		/// </summary>
		bool Validate();
	}
}
