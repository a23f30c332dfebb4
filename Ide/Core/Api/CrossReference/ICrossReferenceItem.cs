namespace Core.Api.CrossReference
{
    /// <summary>
    /// Interface for cross reference items.
    /// </summary>
    public interface ICrossReferenceItem
    {
        /// <summary>
        /// The target name is the name of the class that the target item is presented as for the user.
        /// </summary>
        string TargetFullName { get; }

        /// <summary>
        /// The target property name string representation.
        /// </summary>
        string TargetPropertyName { get; }

        /// <summary>
        /// The target name.
        /// </summary>
        string TargetName { get; }

        /// <summary>
        /// The target designer name.
        /// </summary>
        string TargetDesignerName { get; }

        /// <summary>
        /// The source full name.
        /// </summary>
        string SourceFullName { get; }

        /// <summary>
        /// True when the reference is left out of the project validation.
        /// </summary>
        bool IgnoreValidation { get; }

        /// <summary>
        /// The text that stands for the reference in summaries and validation messages.
        /// </summary>
        string SummaryText { get; }
    }
}
