namespace Core.Api.ProjectValidation
{
	/// <summary>
	/// The stage of a build at which a project validator runs (the "ValidationStage" export metadata of a validator).
	/// </summary>
	public enum ValidationStage
	{
		/// <summary>
		/// Before the build processes the project.
		/// </summary>
		ValidateBuildPreProcessing
	}
}
