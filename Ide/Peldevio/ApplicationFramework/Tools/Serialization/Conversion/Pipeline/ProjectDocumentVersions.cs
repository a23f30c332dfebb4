namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline
{
    /// <summary>
    /// The converter keys a project document starts its conversion from when it holds none.
    /// </summary>
    internal enum ProjectDocumentVersions
    {
        /// <summary>
        /// Before every converter key, so every converter runs.
        /// </summary>
        Beginning = -1,

        /// <summary>
        /// Projects of the runtime version that introduced project versioning.
        /// </summary>
        Desktop_ProjectVersioning_46 = 46,
    }
}
