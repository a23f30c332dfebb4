/*
 * Reads a delimited text file and turns its rows into property-name-to-value dictionaries, or
 * returns the rows as one text block. GetLines prepares the rows: it clears errors, reloads column
 * names for header files, pads short rows with separators and drops a leading comment line. Import
 * then skips the header row, applies the start row and row limit, and maps each row by column
 * position. Failures are reported in a message box and kept in the error list, which callers read
 * through ISupportErrorInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Microsoft.VisualBasic.FileIO;
using System.Text;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Import API for any number of given columns and delimiters
    /// </summary>
    public abstract class ImportModuleBase : ImportExportModuleBase, IImportModule, IImportExportModule, ISupportErrorInfo
    {
        #region Member Variables

        /// <summary>
        /// Messages from the latest import only, since GetLines clears the list at the start of
        /// every import.
        /// </summary>
        private List<string> errorInfo = new List<string>();
        /// <summary>
        /// First data row to keep, counted from 1 after any header line is skipped; the default of
        /// 1 keeps every row.
        /// </summary>
        private int importStartRow = 1;
        /// <summary>
        /// Maximum number of rows to keep; the default of -1, like any value below 1, means no
        /// limit.
        /// </summary>
        private int importNumberOfRows = -1;

        #endregion

        #region Private Methods


        /// <summary>
        /// Rebuilds the column-name-to-position lookup that CreatePropertyValueMapByIndex uses,
        /// e.g. names ["Name","Type"] give Name→0 and Type→1. If the file yields no names, the old
        /// lookup entries stay in place.
        /// </summary>
        private void PopulatePropertyList()
        {
            // The base GetPropertiesFromFile returns null, so derived classes override it to
            // supply the column names.
            this.Properties = new List<string>(GetPropertiesFromFile(FileName));
            if (!(0 == (this.Properties.Count)))
            {
                this.PropertyIndexMap.Clear();
                var index = 0;
                foreach (string prop in this.Properties)
                {
                    PropertyIndexMap.Add(prop, index);
                    index += 1;
                }
            }
        }

        private string[] GetLines(ImportExportHeaderTypes headerType)
        {
            // Cleared here so ErrorInfo only reports problems from the current Import or
            // ImportAsString call.
            errorInfo.Clear();
            if (headerType == ImportExportHeaderTypes.CsvWithHeader)
                PopulatePropertyList();
            string[] lines = GetAllLines(FileName);
            // Padding runs before the comment line is removed, so that line is padded as well,
            // which is harmless because it is then dropped.
            lines = PadMissingSeparators(lines);
            if (GetCommentHeaderExists(lines))
            {
                List<string> linelist = new List<string>(lines);
                linelist.RemoveAt(0);
                lines = linelist.ToArray();
            }
            return lines;
        }

        #endregion

        #region Methods

        protected virtual IList<Dictionary<string, string>> Import(ImportExportHeaderTypes fileHeaderType)
        {
            IList<Dictionary<string, string>> mappedTags = new List<Dictionary<string, string>>();
            try
            {
                int size = 1;
                int n = 0;
                // With a header, the first remaining line holds the column names and is skipped
                // without advancing the row counter.
                bool headerLineUsed = fileHeaderType == ImportExportHeaderTypes.CsvWithHeader;
                foreach (string line in GetLines(fileHeaderType))
                {
                    if (headerLineUsed)
                    {
                        headerLineUsed = false;
                        continue;
                    }
                    // The size counter is 1-based, so with ImportStartRow 3 the first two data
                    // rows are passed over and the third is the first one mapped.
                    if (size >= importStartRow)
                    {
                        n++;
                        // The limit is tested before the row is mapped, so an ImportNumberOfRows
                        // of N yields at most N rows: with 3, rows 1 to 3 are kept and the
                        // loop stops on the fourth. A value of 0 or below means no limit.
                        if (importNumberOfRows >= 1 && n > importNumberOfRows)
                            break;
                        Dictionary<string, string> propertyValueMap = CreatePropertyValueMapByIndex(line);
                        if (propertyValueMap != null)
                            mappedTags.Add(propertyValueMap);
                        else
                            errorInfo.Add(ApplicationFramework.Resources.Texts.TextsIde.ErrorCouldNotCreateMapFor + line);
                    }
                    size++;
                }
            }
            catch (Exception ex)
            {
                ((IMessageBoxServiceCF)ServiceContainerCF.GetService<IMessageBoxServiceIde>()).Show(string.Format(ApplicationFramework.Resources.Texts.TextsIde.ImportFailedToOpenFile, ex.Message), ApplicationFramework.Resources.Texts.TextsIde.ImportFailure, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Asterisk, PeldevioDialogResult.Ok);
                // Rows mapped before the failure stay in mappedTags, so a caller may get a partial
                // result together with an error entry.
                errorInfo.Add(string.Format(ApplicationFramework.Resources.Texts.TextsIde.ImportFailedToOpenFileForErrorReport, ex.Message));
            }
            return mappedTags;
        }

        /// <summary>
        /// Returns every prepared line followed by a newline, including any header line; the start
        /// row and row limit are not applied here.
        /// </summary>
        protected virtual string ImportAsString(ImportExportHeaderTypes fileHeaderType)
        {
            StringBuilder stringBuilder = new StringBuilder(string.Empty);
            try
            {
                string[] lines = GetLines(fileHeaderType);
                for (int index = 0; index < lines.Length; ++index)
                {
                    string line = lines[index];
                    stringBuilder.Append(line);
                    stringBuilder.Append(Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                ((IMessageBoxServiceCF)ServiceContainerCF.GetService<IMessageBoxServiceIde>()).Show(string.Format(ApplicationFramework.Resources.Texts.TextsIde.ImportFailedToOpenFile, ex.Message), ApplicationFramework.Resources.Texts.TextsIde.ImportFailure, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Asterisk, PeldevioDialogResult.Ok);
                errorInfo.Add(string.Format(ApplicationFramework.Resources.Texts.TextsIde.ImportFailedToOpenFileForErrorReport, ex.Message));
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Get the First Column elemnts from the CSV File
        /// They are the properties used for header compatibility check
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        protected virtual string[] GetPropertiesFromFile(string fileName)
        {
            return null;
        }

        /// <summary>
        /// Makes each line hold at least as many separators as a full row needs. With 4 properties
        /// and ';', "a;b" has 1 separator, so 2 are appended to give "a;b;;". Lines with enough or
        /// more separators are left as they are, and with no properties nothing is appended.
        /// </summary>
        private string[] PadMissingSeparators(string[] elements)
        {
            int maxSeparation = Properties.Count - 1;
            List<string> stringList = new List<string>();
            foreach (string line in elements)
            {
                StringBuilder stringBuilder = new StringBuilder(line);
                // Only the first character of Separator is counted, and quotes are ignored, so a
                // separator inside a quoted field also counts.
                int separatorCount = line.Split(new char[1]
                {
          Separator[0]
                }).Length - 1;
                if (separatorCount < maxSeparation)
                {
                    int missingSeparatorCount = maxSeparation - separatorCount;
                    for (int index = 0; index < missingSeparatorCount; ++index)
                        stringBuilder.Append(Separator[0]);
                }
                stringList.Add(stringBuilder.ToString());
            }
            return stringList.ToArray();
        }

        /// <summary>
        /// Uses the whole Separator string as the delimiter and honours quoted fields, so
        /// "x;\"a;b\"" with ';' splits into two fields.
        /// </summary>
        protected string[] GetSeparatedStrings(string line)
        {
            TextFieldParser parser = new TextFieldParser((TextReader)new StringReader(line));
            parser.Delimiters = new string[1] { Separator };
            parser.HasFieldsEnclosedInQuotes = true;
            return parser.ReadFields();
        }

        /// <summary>
        /// Maps fields to property names by position, but only when the field count matches the
        /// property count exactly; otherwise it returns null.
        /// </summary>
        private Dictionary<string, string> CreatePropertyValueMap(string line)
        {
            string[] separatedStrings = this.GetSeparatedStrings(line);
            if (separatedStrings.Length != this.Properties.Count)
                return null;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            for (int index = 0; index < this.Properties.Count; ++index)
            {
                if (separatedStrings.Length > index)
                    dictionary.Add(Properties[index], separatedStrings[index]);
            }
            return dictionary;
        }

        /// <summary>
        /// Looks up each property's column position in the map; a column missing from the line is
        /// left out of the dictionary and extra fields are ignored. For example, with Name→0 and
        /// Type→1, the line "pump" gives only Name=pump.
        /// </summary>
        private Dictionary<string, string> CreatePropertyValueMapByIndex(string line)
        {
            string[] separatedStrings = this.GetSeparatedStrings(line);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (KeyValuePair<string, int> keyValuePair in this.PropertyIndexMap)
            {
                if (separatedStrings.Length > keyValuePair.Value)
                    dictionary.Add(keyValuePair.Key, separatedStrings[keyValuePair.Value]);
            }
            return dictionary;
        }

        #endregion

        #region IImportModule implementation

        /// <summary>
        /// returns IList of Dictionary with first element name(key) and second element value 
        /// </summary>
        /// <returns></returns>
        IList<Dictionary<string, string>> IImportModule.Import(ImportExportHeaderTypes fileHeaderType)
        {
            // Explicit interface members forward to the protected virtual methods, so overrides in
            // derived classes take effect for interface callers too.
            return this.Import(fileHeaderType);
        }

        /// <summary>
        /// Get the First Column elemnts from the CSV File
        /// They are the properties used for header compatibility check
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        string[] IImportModule.GetPropertiesFromFile(string fileName)
        {
            return this.GetPropertiesFromFile(fileName);
        }

        string IImportModule.ImportAsString(ImportExportHeaderTypes fileHeaderType)
        {
            return ImportAsString(fileHeaderType);
        }

        /// <summary>
        /// Read by Import to skip the leading data rows; it is not checked for range.
        /// </summary>
        int IImportModule.ImportStartRow
        {
            get
            {
                return this.importStartRow;
            }
            set
            {
                this.importStartRow = value;
            }
        }

        /// <summary>
        /// Read by Import to stop once this many rows have been taken.
        /// </summary>
        int IImportModule.ImportNumberOfRows
        {
            get
            {
                return this.importNumberOfRows;
            }
            set
            {
                this.importNumberOfRows = value;
            }
        }

        #endregion

        #region ISupportErrorInfo Members

        string[] ISupportErrorInfo.ErrorInfo
        {
            get
            {
                // Returns a copy, so callers cannot change the internal list.
                return errorInfo.ToArray();
            }
        }

        #endregion
    }// ImportModuleBase
}
