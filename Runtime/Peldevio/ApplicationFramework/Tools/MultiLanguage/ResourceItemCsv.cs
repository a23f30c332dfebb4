/*
 * Reads and writes resource items as delimited text, one item per row, with optional Key,
 * Reference, Default and per-language columns chosen by option flags. The storage class turns the
 * flags into booleans once in its constructor and hands the same settings to an internal reader,
 * so loading and saving share one column layout. Save writes one header line and then one line per
 * item. Load treats the first row as the header and maps the following rows to new T instances by
 * column name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CsvHelper;
using CsvHelper.Configuration;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class ResourceItemCsvStorage<T> : IResourceItemStorage where T : ResourceItem, new()
    {
        /// <summary>
        /// Built once in the constructor with the same flags, languages and delimiter that Save
        /// uses.
        /// </summary>
        private readonly ResourceItemCsvReader<T> csvStorageEngine;

        private const ResourceItemCsvOptions DefaultCsvOptions = ResourceItemCsvOptions.All;
        public const string KeyHeaderText = "Key";
        public static string ReferenceHeaderText => ResourceStrings.ReferenceText;
        private readonly bool hasKey;
        private readonly bool hasReferenceValue;
        private readonly bool hasDefaultLangauge;
        private readonly bool hasLanguages;

        public ResourceItemCsvStorage()
            : this(DefaultCsvOptions)
        {
        }

        public ResourceItemCsvStorage(ResourceItemCsvOptions csvOptions)
            : this(csvOptions, null, ',')
        {
        }

        public ResourceItemCsvStorage(ResourceItemCsvOptions csvOptions, IList<ILanguageInfo> languages)
            : this(csvOptions, languages, ',')
        {
        }

        public ResourceItemCsvStorage(IList<ILanguageInfo> languages)
            : this(DefaultCsvOptions, languages, ',')
        {
        }

        /// <summary>
        /// Each flag counts as set only when all of its bits are present in csvOptions. Languages
        /// may be null, in which case no language columns are written or read.
        /// </summary>
        public ResourceItemCsvStorage(ResourceItemCsvOptions csvOptions, IList<ILanguageInfo> languages, char delimiter)
        {
            CsvOptions = csvOptions;
            hasKey = (CsvOptions & ResourceItemCsvOptions.Key) == ResourceItemCsvOptions.Key;
            hasReferenceValue = (CsvOptions & ResourceItemCsvOptions.ReferenceValue) ==
                                ResourceItemCsvOptions.ReferenceValue;
            hasDefaultLangauge = (CsvOptions & ResourceItemCsvOptions.DefaultLanguage) ==
                                 ResourceItemCsvOptions.DefaultLanguage;
            hasLanguages = (CsvOptions & ResourceItemCsvOptions.Languages) == ResourceItemCsvOptions.Languages;
            Languages = languages;
            Delimiter = delimiter;
            csvStorageEngine = new ResourceItemCsvReader<T>(hasKey, hasReferenceValue, hasLanguages, languages, delimiter);
        }

        public ResourceItemCsvOptions CsvOptions { get; }

        public char Delimiter { get; }

        public IList<ILanguageInfo> Languages { get; }

        /// <summary>
        /// Quotes or escapes text so it fits the configured delimiter.
        /// </summary>
        private string ConvertToCsvString(string text)
        {
            return ImportExportHelper.FormatTextForCSV(text, Delimiter);
        }

        public virtual IEnumerable<IResourceItem> Load(TextReader textReader)
        {
            return csvStorageEngine.ReadItems(textReader);
        }
        /// <summary>
        /// Builds the header in the fixed order Key, Reference, Default, then one column per
        /// language in list order. For example, with all four flags set and languages de and fr,
        /// the header is Key,Reference,Default,de,fr.
        /// </summary>
        private string GetHeadString()
        {
            var headValues = new List<string>();

            if (hasKey)
                headValues.Add(ConvertToCsvString("Key"));

            if (hasReferenceValue)
                headValues.Add(ConvertToCsvString("Reference"));

            if (hasDefaultLangauge)
                headValues.Add(ConvertToCsvString("Default"));

            if (hasLanguages && Languages != null)
            {
                foreach (var language in Languages)
                {
                    headValues.Add(ConvertToCsvString(language.Name));
                }
            }

            return string.Join(Delimiter.ToString(), headValues.ToArray());
        }

        /// <summary>
        /// The column order follows GetHeadString so that each value lines up under its header.
        /// </summary>
        private string GetValuesString(IResourceItem resourceItem)
        {
            var values = new List<string>();
            if (hasKey)
            {
                values.Add(ConvertToCsvString(resourceItem.Key));
            }

            // A single reference value is written when either the Reference or the Default flag is
            // set.
            if (hasReferenceValue || hasDefaultLangauge)
            {
                values.Add(ConvertToCsvString(Convert.ToString(resourceItem.ReferenceValue)));
            }

            if (hasLanguages)
            {
                // A null language list adds no columns, which matches GetHeadString.
                if (Languages != null)
                {
                    for (var i = 0; i < Languages.Count; i++)
                    {
                        if (resourceItem.LanguageValues.TryGetValue(Languages[i].Name, out var value))
                        {
                            var text = ConvertToCsvString(Convert.ToString(value));
                            values.Add(text);
                        }
                        else
                        {
                            // An empty cell keeps the later columns aligned. For example, with
                            // languages de and fr and an item that has only de, the row ends in
                            // "deText,".
                            values.Add(string.Empty);
                        }
                    }
                }
            }

            return string.Join(Delimiter.ToString(), values.ToArray());
        }

        public virtual void Save(TextWriter textWriter, IEnumerable<IResourceItem> resourceItems)
        {
            // Any run of CR or LF characters becomes one space so that every header and item takes
            // exactly one physical line. For example, "a\r\nb" is written as "a b".
            var head = Regex.Replace(GetHeadString(), @"[\r\n]+", " ");
            textWriter.WriteLine(head);

            foreach (var resourceItem in resourceItems)
            {
                var line = Regex.Replace(GetValuesString(resourceItem), @"[\r\n]+", " ");
                textWriter.WriteLine(line);
            }
        }

        [DebuggerStepThrough]
        IEnumerable<IResourceItem> IResourceItemStorage.Load(TextReader textReader)
        {
            return Load(textReader);
        }

        [DebuggerStepThrough]
        void IResourceItemStorage.Save(TextWriter textWriter, IEnumerable<IResourceItem> resourceItems)
        {
            Save(textWriter, resourceItems);
        }
    }
}

/// <summary>
/// Parses delimited text into items of type T. It uses the flags and languages it receives from
/// ResourceItemCsvStorage and looks up cells by header name.
/// </summary>
internal class ResourceItemCsvReader<T> where T : ResourceItem, new()
{
    public const string KeyColumnName = "Key";
    private readonly bool hasKey;
    private readonly bool hasReferenceValue;
    private readonly bool hasLanguages;
    private readonly IList<ILanguageInfo> languages;
    private readonly char delimiter;

    public ResourceItemCsvReader(bool hasKey, bool hasReference,  bool hasLanguages, IList<ILanguageInfo> languages, char delimiter)
    {
        this.hasKey = hasKey;
        this.hasReferenceValue = hasReference;
        this.hasLanguages = hasLanguages;
        this.languages = languages;
        this.delimiter = delimiter;
    }

    public IEnumerable<IResourceItem> ReadItems(TextReader textReader)
    {
        // Language columns are looked up by ILanguageInfo.Name, the same names Save writes as
        // headers.
        var languagesText = (languages ?? Enumerable.Empty<ILanguageInfo>()).Select(l => l.Name);
        // The final argument keeps the caller's TextReader open after the CsvReader is disposed.
        // The delimiter comes from the constructor, and parsing uses the current culture.
        using (var csv = new CsvReader(textReader,
            new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture) { Delimiter = delimiter.ToString() }, true))
        {
            try
            {
                // ToList runs the lazy Load iterator inside the using block and the try. Without
                // it, rows would be read after the CsvReader was disposed, and parse errors would
                // escape the wrapping below.
                return Load(csv, languagesText).ToList();
            }
            catch (Exception e)
            {
                // Any failure is rethrown as InvalidDataException. Its message adds the parser's
                // raw row number and raw record text, and the original exception is kept as the
                // inner exception.
                throw new InvalidDataException(e.Message + "\n" +
                                               "\n" + string.Format(
                                                   Peldevio.ApplicationFramework.Resources.Texts.TextsCF.ReadFileFailedAtRow,
                                                   csv.Parser.RawRow, csv.Parser.RawRecord), e);
            }
        }
    }

    private IEnumerable<IResourceItem> Load(CsvReader csv, IEnumerable<string> languagesText)
    {
        // The first row is read and registered as the header, so every later row can be indexed by
        // column name.
        csv.Read();
        csv.ReadHeader();

        while (csv.Read())
        {
            yield return CsvRowToResourceItem(csv, languagesText);
        }
    }

    private IResourceItem CsvRowToResourceItem(IReaderRow csvRow, IEnumerable<string> languagesText)
    {
        IResourceItem item = new T();

        // The key is left unset when the cell holds the literal text "Key".
        if (hasKey && csvRow["Key"] != "Key")
        {
            item.Key = csvRow["Key"].AddCarriageReturnBeforeNewLine();
        }

        if (hasReferenceValue)
        {
            item.ReferenceValue = csvRow["Reference"].AddCarriageReturnBeforeNewLine();
        }

        if (hasLanguages)
        {
            foreach (var languagetext in languagesText)
            {
                // Writing through the indexer adds the language or overwrites it, so a repeated
                // language name keeps the last value.
                item.LanguageValues[languagetext] = csvRow[languagetext].AddCarriageReturnBeforeNewLine();
            }
        }

        return item;
    }
}
