/*
 * Builds and reads OpenXML spreadsheet rows by converting between zero-based column indexes and
 * spreadsheet column letters. CreateRowFromStringList writes each string as a string cell whose
 * reference combines its position and the row index, and GetOrCreateCell finds a cell by
 * rebuilding that same reference. Both conversions use bijective base 26, where A is 1 and Z is 26
 * and there is no zero digit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Spreadsheet;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.Office
{
	internal static class RowUtility
	{
		/// <summary>
		/// Cells are numbered from column index 0, so with rowIndex 3 the first string goes to A3
		/// and the second to B3; an empty list yields a row with no cells.
		/// </summary>
		public static Row CreateRowFromStringList(int rowIndex, IReadOnlyList<string> dataItemStrings)
		{
			var row = new Row { RowIndex = (uint)rowIndex };
			var columnIndex = 0;
			foreach (var dataItemString in dataItemStrings)
			{
				row.Append(CreateCellForString(rowIndex, columnIndex, dataItemString));
				columnIndex++;
			}

			return row;
		}

		public static int ResolveExcelColumnNameIntoColumnIndex(string excelColumnName)
		{
			Assert.IsNotNullOrEmpty(excelColumnName, nameof(excelColumnName));

			// Only the leading capital letters are kept, so B12 gives B; a reference that starts
			// with a lowercase letter or a digit fails the assert.
			var regexItem = new Regex(@"^[A-Z]+");
			var regexMatch = regexItem.Match(excelColumnName);
			Assert.IsTrue(regexMatch.Success,
			              "Csv Exporter: Cell Reference " + excelColumnName + " did not have a column name.");

			var alphabet = regexMatch.Value.ToUpperInvariant();
			var index = 0;
			var base26Index = 0;
			for (; index < alphabet.Length; index++)
			{
				var currentCharacter = alphabet[index];
				// Worked example AB: A gives 1, then 1*26+2 = 28, and the decrement after the loop
				// turns that into index 27.
				var number = currentCharacter - 'A' + 1;

				base26Index *= 26;
				base26Index += number;
			}

			base26Index--;

			Assert.IsTrue(base26Index >= 0, $"Csv Exporter: Unable to resolve {excelColumnName} into valid column index");
			return base26Index;
		}

		public static Cell GetOrCreateCell(int columnIndex, Row rowWithCellToFind)
		{
			// Compares CellReference ignoring case and returns null when no cell in the row has
			// that reference.
			var cell = rowWithCellToFind.Elements<Cell>()
			                            .FirstOrDefault(c => string.Equals(c.CellReference,
			                                                               CreateColumnReference(columnIndex, (int)rowWithCellToFind.RowIndex.Value),
			                                                               StringComparison.OrdinalIgnoreCase));
			return cell;
		}

		private static string CreateColumnReference(int columnIndex, int rowIndex)
		{
			var columnName = ResolveColumnIndexIntoExcelColumnName(columnIndex);
			return $"{columnName}{rowIndex}";
		}

		private static Cell CreateCellForString(int rowIndex, int columnIndex, string dataItemString)
		{
			var cell = new Cell
			{
				CellReference = CreateColumnReference(columnIndex, rowIndex),
				DataType = CellValues.String,
				CellValue = new CellValue(dataItemString)
			};

			return cell;
		}

		private static string ResolveColumnIndexIntoExcelColumnName(int columnIndex)
		{
			// Example index 27: 28 gives remainder 1, so B; then (28-1)/26 = 1 gives A; then
			// (1-0)/26 = 0 ends the loop, giving AB. Index 25 gives Z.
			var base26Index = columnIndex + 1;
			var excelColumnName = string.Empty;
			var currentUnit = 0;
			for (; base26Index > 0; base26Index = (base26Index - currentUnit) / 26)
			{
				currentUnit = (base26Index - 1) % 26;
				var characterCharArray = Convert.ToChar('A' + currentUnit);
				excelColumnName = characterCharArray + excelColumnName;
			}

			return excelColumnName;
		}
	}
}
