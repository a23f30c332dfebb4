namespace Core.Api.ProjectValidation
{
	/// <summary>
	/// Runs every registered project validator.
	/// </summary>
	public interface IProjectValidatorService
	{
		/// <summary>
		/// Runs all validators; true when none fails.
		/// </summary>
		bool Validate();

		void AddValidator(IProjectValidator projectValidator);
	}
}
