namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    using System;
    using System.IO;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.Properties;

    public class TextImportModule : ImportModuleBase
    {
        public TextImportModule()
        {
            SupportSeparator = true;
            Description = TextsIde.TextFile;
            TemplateFileExtension = TextConstants.InformationModelConstants.TextTemplateExportModuleFileExtension;
            Separator = TextConstants.InformationModelConstants.TextSeparator;
            FileDialogFilter = TextConstants.InformationModelConstants.TextFileDialogFilter;
            FileExtension = TextConstants.InformationModelConstants.TextFileExtension;
        }

        /// <summary>
        /// Reads every line of the file, keeping blank lines, including the empty header line of
        /// a headerless export. "\r\n", "\n" and "\r" line endings are all recognised.
        /// </summary>
        public override string[] GetAllLines(string fileName)
        {
            return File.ReadAllLines(fileName);
        }

        /// <summary>
        /// Only the first line is read; it is taken as the property header. An empty file gives a
        /// null line here.
        /// </summary>
        protected override string[] GetPropertiesFromFile(string fileName)
        {
            var stream = new StreamReader(fileName);
            string text = stream.ReadLine();
            stream.Close();
            return GetSeparatedStrings(text);
        }

        protected override bool SupportTemplates
        {
            get { return true; }
        }
    }
}
