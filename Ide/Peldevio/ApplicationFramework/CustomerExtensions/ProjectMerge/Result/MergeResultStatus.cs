using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result
{
    public class MergeResultStatus
    {
        /// <summary>
        /// Severity starts as Success and ValidationStatus as None, so a new status means nothing
        /// has gone wrong yet.
        /// </summary>
        public MergeResultStatus(MergeResultStatusSeverity severity = MergeResultStatusSeverity.Success)
        {
            StatusSeverity = severity;
            ValidationStatus = ValidationStatus.None;
        }

        /// <summary>
        /// Gets or sets the MergeResultStatusSeverity which describes how severe the merge result was.
        /// </summary>
        /// <remarks>
        /// This may be a combination of severities
        /// </remarks>
        public MergeResultStatusSeverity StatusSeverity { get; set; }

        public void AddSeverity(MergeResultStatusSeverity statusSeverity)
        {
            // Severities are combined with OR, so once a flag is added it cannot be removed
            // through this method.
            StatusSeverity |= statusSeverity;
        }

        public bool HasStatusSeverity(MergeResultStatusSeverity statusSeverityToCheckFor)
        {
            // HasFlag with a zero value is always true, so if Success is zero, checking for it
            // always passes.
            return StatusSeverity.HasFlag(statusSeverityToCheckFor);
        }

        public ValidationStatus ValidationStatus { get; set; }
    }
}
