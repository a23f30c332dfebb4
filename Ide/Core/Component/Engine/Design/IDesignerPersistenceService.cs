namespace Core.Component.Engine.Design
{
    using System;
    using System.ComponentModel.Design.Serialization;

    /// <summary>
    /// Interface definition <see cref="IDesignerPersistenceService"/>
    /// </summary>
    /// <remarks>
    /// <para>
    /// This interface contains members to persist designer data.
    /// </para>
    /// <para>
    /// [Initial Coding]
    /// </para>
    /// </remarks>
    public interface IDesignerPersistenceService
    {
        /// <summary>
        /// Saves the root component to file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="designerHost">The designer host.</param>
        void SaveRootComponentToFile(string fileName, IDesignerLoaderHost designerHost);


        /// <summary>
        /// Loads the root component from file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="designerHost">The designer host.</param>
        /// <returns>The type of the resulting root component.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        Type LoadRootComponentFromFile(string fileName, IDesignerLoaderHost designerHost);


        /// <summary>
        /// Saves the script to file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="scriptText">The script text.</param>
        void SaveScriptToFile(string fileName, string scriptText);


        /// <summary>
        /// Loads the script from file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>The script string.</returns>
        string LoadScriptFromFile(string fileName);
    }
}
