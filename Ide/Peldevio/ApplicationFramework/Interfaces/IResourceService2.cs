namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.Collections.Generic;
    using System.Collections;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Adds an object model for manipulating resource files.
    /// </summary>
    public interface IResourceService2
    {
        #region Methods

        /// <summary>
        /// Flushes any resource files from languages other than the current language.
        /// </summary>
        void Flush(CultureInfo newCultureInfo);

        /// <summary>
        /// Gets a list of languages from the resource files
        /// </summary>
        /// <returns></returns>
        IList<CultureInfo> GetLanguages();

        /// <summary>
        /// Gets a list of ResourceWriters for each culture
        /// </summary>
        /// <returns></returns>
        IList<IResourceWriter> GetResourceWriters();

        /// <summary>
        /// Returns the culture info name form a given filename, the file name needs to be the full path
        /// </summary>
        /// <param name="file">full path file name Example: "c:/test.de-DE.resx" </param>
        /// <returns>Culture Info Name Example: "de-DE" </returns>
        string GetCultureInfoNameFromResourceFilename(string file);

        /// <summary>
        /// Saves the current culture to the resx file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        void Save(string filename);

        /// <summary>
        /// Loads the resource file set recursively via the filename argument.
        /// </summary>
        /// <param name="filename">The filename.</param>
        void Load(string filename);

        /// <summary>
        /// Gets the resource file names.
        /// </summary>
        /// <param name="filename">The filename.</param>
        string[] GetResourceFileNames(string filename);
        #endregion
    }
}
