namespace X3Transfer.Validation.Rules
{
    /// <summary>
    /// The validation rules of one project, as the IDE's build writes them for the transfer. The
    /// repository shows no rule beyond the project they are for, so the project name is all it holds.
    /// </summary>
    public sealed class ValidationRulesProvider
    {
        public ValidationRulesProvider(string projectName)
        {
            ProjectName = projectName;
        }

        public string ProjectName { get; }
    }
}
