/*
 * Writes exported rows to a text file, one line per row, with cells joined by the text separator
 * set in the constructor. A header line comes first, chosen by the header type: standard names,
 * URIs inside a format placeholder, or an empty string. The file is written in one call once all
 * lines are built.
 */
namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    using System.Collections.Generic;
    using System.IO;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.InformationDesignerImport.API;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.Properties;

    public class TextExportModule : ExportModuleBase
    {
        public TextExportModule()
        {
            FileExtension = TextConstants.InformationModelConstants.TextFileExtension;
            Separator = TextConstants.InformationModelConstants.TextSeparator;
            FileDialogFilter = TextConstants.InformationModelConstants.TextFileDialogFilter;
        }

        protected override string Description
        {
            get { return TextsIde.TextFile; }
        }

        protected override string FileDialogTitle
        {
            get { return TextsIde.SaveFile; }
        }

        protected override void ExportToFile(IList<string[]> rows, string fileName, ImportExportHeaderTypes fileHeaderType)
        {
            var lines = new List<string>();
            string headersLine = WriteHeaderLine(fileHeaderType);
            // The header line is always added, so with no header type the file starts with an
            // empty line.
            lines.Add(headersLine);

            foreach (string[] row in rows)
            {
                lines.Add(WriteContentLine(row));
            }

            // Replaces any existing file at that path.
            File.WriteAllLines(fileName, lines.ToArray());
        }

        private string WriteHeaderLine(ImportExportHeaderTypes fileHeaderType)
        {
            switch (fileHeaderType)
            {
                case ImportExportHeaderTypes.HeaderWithStandardNames:
                    return WriteContentLine(PropertiesFormattedForFileType.ToArray());

                case ImportExportHeaderTypes.HeaderWithUris:
                    // The joined property names are put into the URI header placeholder.
                    return string.Format(TextConstants.InformationModelConstants.HeaderWithUrisPlaceholder, WriteContentLine(Properties.ToArray()));
            }

            // Any other header type gives an empty header line.
            return string.Empty;
        }

        private string WriteContentLine(string[] row)
        {
            string separatedStrings = string.Empty;

            // With separator S, row {"a","b","c"} becomes "aSbSc": no separator after the last
            // cell, cells are not quoted, and an empty row gives an empty string.
            for (int i = 0; i < row.Length; i++)
            {
                string cell = row[i];

                if (i < row.Length - 1)
                {
                    separatedStrings += cell + Separator;
                }
                else
                {
                    separatedStrings += cell;
                }
            }

            // Applied to the whole joined line, header included, after joining.
            separatedStrings = separatedStrings.Replace(TextConstants.InformationModelConstants.EmptyArrayPlaceholder, TextConstants.InformationModelConstants.EmptyArray);
            return separatedStrings;
        }
    }
}
