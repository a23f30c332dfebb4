using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class ImportExportHelper
    {
		/// <summary>
		/// string can be put between quotes. Inner quotes must be doubled. 
		/// Commas are not allowed inside legal CSV contents.
		/// If double quotes are desired, or a leading comma, a leading or trailing space, or an embedded linefeed, 
		/// put the string between double quotes. If the string is between double quotes then any double quote 
		/// inside the string must be doubled.
		/// Excel prevents the strings above when re-writing the file, so we must normalize the data.
		/// Fields that begin with an equals sign and are enclosed in quotes tell Excel to treat them as formulas.
		/// </summary>
		public const char DefaultQuote = '"';

		public static string FormatTextForCSV(string text, char delimiter)
		{
			// Replace double quote with doubled quote
			var result = text.Replace(DefaultQuote.ToString(), string.Format("{0}{0}", DefaultQuote));

			//These are all cases which require quoting.
			if (text.Contains("=") ||
				text.Contains(DefaultQuote) ||
				text.Contains(delimiter.ToString()) ||
				text.Contains(" ") ||
				text.Contains("\n") ||
				text.Contains("\r"))
			{
				//Now surround string by single double quotes
				result = string.Concat(DefaultQuote, result, DefaultQuote);
			}

			return result;
		}

		public static string FormatTextForExcel(string text)
		{
			//Escape quotes
			return text.Replace(DefaultQuote.ToString(), string.Format("{0}{0}", DefaultQuote));
		}
    }
}
