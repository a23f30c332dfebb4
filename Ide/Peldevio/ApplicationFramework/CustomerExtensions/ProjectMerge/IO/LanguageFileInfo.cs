/*
 * Handles a two-column CSV language file of texts and translations. LoadCsvDocument reads the file
 * once into a dictionary and a header pair, and SaveAt writes both back as UTF-16 CSV, loading
 * first if needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LumenWorks.Framework.IO.Csv;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO
{
  public class LanguageFileInfo : FileInfo
  {
    private const int TextIndex = 0;
    private const int TranslationIndex = 1;
    private const char CsvSeperator = ',';
    protected Dictionary<string, string> LanguageTexts;
    protected bool HasBeenLoaded;
    public LanguageFileInfo(string path) : base(path)
    {
      HasBeenLoaded = false;
    }

    private KeyValuePair<string, string> _headers;

    private KeyValuePair<string, string> Headers
    {
      get { return _headers; }
      set { _headers = value; }
    }

    /// <summary>
    /// Unlike the base SaveAt, this does not create the target folder, so that folder must already
    /// exist; an existing file is overwritten.
    /// </summary>
    public override void SaveAt(string targetPath)
    {
      if (!HasBeenLoaded)
        LoadCsvDocument();

      using (var streamWriter = new StreamWriter(System.IO.Path.Combine(targetPath,FileName), false, Encoding.Unicode))
      {
        // Skips the header row while no header pair has been read, because a default KeyValuePair
        // has a null key.
        if (Headers.Key != null)
          streamWriter.WriteLine(System.StringExtensions.CurrentCultureFormat("{0}{1}{2}",
            ImportExportHelper.FormatTextForCSV(Headers.Key, CsvSeperator), //{0}=Text
            CsvSeperator, //{1}=csv separator
            ImportExportHelper.FormatTextForCSV(Headers.Value, CsvSeperator))); //{2}=Translation

        if (LanguageTexts == null) return;
        foreach (var keyValuePair in LanguageTexts)
          streamWriter.WriteLine(System.StringExtensions.CurrentCultureFormat("{0}{1}{2}",
            ImportExportHelper.FormatTextForCSV(keyValuePair.Key, CsvSeperator), //{0}=Text
            CsvSeperator, //{1}=csv separator
            ImportExportHelper.FormatTextForCSV(keyValuePair.Value,CsvSeperator))); //{2}=Translation
      }
    }

    public Dictionary<string, string> LoadCsvDocument()
    {
      // Later calls return the same dictionary, so changes made to it show up in SaveAt.
      if (HasBeenLoaded)
        return LanguageTexts;
      LanguageTexts = new Dictionary<string, string>();
      HasBeenLoaded = true;

      // The first row holds the headers; fields are separated by commas and quoted with double
      // quotes, a doubled quote is an escaped quote, and lines starting with # are comments.
      using (var reader = new CsvReader(new StreamReader(Path), true, CsvSeperator, '"', '"', '#', ValueTrimmingOptions.None))
      {
        var columns = reader.GetFieldHeaders();
        Headers = new KeyValuePair<string, string>(columns[TextIndex], columns[TranslationIndex]);
        reader.ParseError += OnParseError;

        while (reader.ReadNextRecord())
        {
          try
          {
            // Only the first two columns are kept. A repeated text makes Add throw
            // ArgumentException, which is not caught here. Parse errors raised while reading these
            // fields come from OnParseError as InvalidDataException and are wrapped once more.
            LanguageTexts.Add(reader[TextIndex], reader[TranslationIndex]);
          }
          catch (InvalidDataException ex)
          {
            throw new InvalidDataException(ex.Message, ex);
          }
        }
      }
      return LanguageTexts;
    }

    private void OnParseError(object sender, ParseErrorEventArgs e)
    {
      throw new InvalidDataException(
        string.Format(ProjectMergeTextsIde.LanguageFileInfo_OnParseError_Error, Path,
          e.Error.CurrentRecordIndex),e.Error);
    }
  }
}
