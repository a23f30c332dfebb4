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
        /// Splitting on Environment.NewLine with RemoveEmptyEntries drops blank lines, including
        /// the empty header line of a headerless export. A file with bare "\n" endings stays a
        /// single line.
        /// </summary>
        public override string[] GetAllLines(string fileName)
        {
            string text = File.ReadAllText(fileName);
            return text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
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
