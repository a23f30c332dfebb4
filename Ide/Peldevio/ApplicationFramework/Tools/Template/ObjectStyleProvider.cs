namespace Peldevio.ApplicationFramework.Tools.Template
{
    using System;
    using System.IO;
    using Peldevio.ApplicationFramework.Common.Constants;
    using Peldevio.ApplicationFramework.Common.Utilities;

    /// <summary>
    /// Where the saved variations of an object type live: one folder per type under the object
    /// variations folder of the application's common documents (as the shared screen templates).
    /// </summary>
    public class ObjectStyleProvider
    {
        /// <summary>
        /// The first free "Variation{n}" file of the type's folder, counting from 1.
        /// </summary>
        public string GetNextAvailableVariationsFilePath(Type type)
        {
            string directory = Path.Combine(PeldevioApplicationDT.PeldevioApplicationCommonDocuments, DirectoryConstants.DefaultVariationsRootPath, type.FullName);
            int number = 1;
            string path;
            while (File.Exists(path = Path.Combine(directory, $"Variation{number}.{TemplateService.TemplateStyleExtension}")))
            {
                number++;
            }

            return path;
        }
    }
}
