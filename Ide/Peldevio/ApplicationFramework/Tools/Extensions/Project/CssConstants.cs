namespace Peldevio.ApplicationFramework.Tools.Extensions.Project
{
    /// <summary>
    /// The processing instruction of the project file and the "name value" parameters
    /// <see cref="ProjectDocumentExtensions"/> reads from it.
    /// </summary>
    internal static class CssConstants
    {
        // The target of the processing instruction the object serializer writes in front of its
        // documents (XmlDocumentExtensions).
        public const string ProcessingInstructionName = "peldevio";

        // Read by the same name from the run time settings in GetRunTimeVersionFromRunTimeSettings.
        public const string RunTimeVersionElementName = "RunTimeVersion";

        // No code in the repository shows these names; each member's own name stands.
        public const string XMLStorageVersionElementName = "XMLStorageVersion";

        public const string ReleaseVersionElementName = "ReleaseVersion";
    }

    /// <summary>
    /// Characters that separate the processing instruction's parameters, a parameter's name and
    /// value, and quote the value.
    /// </summary>
    internal enum Separators
    {
        SpaceCharacter = ' ',
        DoubleQuoteCharacter = '"',
        PipeCharacter = '|',
    }
}
