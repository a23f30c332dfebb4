/*
 * Fills an Excel report template and writes the result to a new file. The template is cloned to
 * the output path. Values for defined names and resolved queries are read from the workbook. Each
 * worksheet's cells are then written by SheetCellWriter, using those values, a map from shared
 * string text to index and a date cell style added to the stylesheet. Any failure is logged and
 * rethrown as ReportGenerationFailedException, with the cause kept as the inner exception.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using log4net;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Tools.Reporting.Generating.Excel;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating
{
	public class ReportExcelProvider : IReportExcelProvider
	{
		private readonly IExcelQueryResolver _excelQueryResolver;
		private static readonly ILog Logger = LogManager.GetLogger(typeof(ReportGenerationFailedException));

		public ReportExcelProvider(IExcelQueryResolver excelQueryResolver)
		{
			_excelQueryResolver = excelQueryResolver;
		}

		/// <summary>
		/// All steps run on the clone, not the template. The using declaration disposes the clone
		/// after Save, which closes the output file before this method returns.
		/// </summary>
		void IReportExcelProvider.GenerateAndSave(string templatePath, string filenameWithExtension)
		{
			try
			{
				using var document = CloneSpreadSheetDocument(templatePath, filenameWithExtension);
				var workbookPart = document.WorkbookPart;

				var definedNames = ReportTagExtractor.BuildReportValues(workbookPart);
				var queryResult = _excelQueryResolver.GetResolvedQueries(workbookPart);
				// Maps each shared string's text to its zero-based position in the table, held as
				// text, because that is the value a shared-string cell stores.
				var sharedStringIndices = workbookPart.SharedStringTablePart.SharedStringTable
					.Elements<SharedStringItem>()
					.Select((s, i) => new {Text = s.InnerText, Index = i})
					.ToDictionary(x => x.Text, x => x.Index.ToString());

				var styleIndices = EnsureStyleIndicesExist(workbookPart);

				foreach (var worksheetPart in workbookPart.WorksheetParts)
				{
					var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
					var processor = new SheetCellWriter(sheetData, workbookPart, definedNames, queryResult, sharedStringIndices, styleIndices);
					processor.WriteCells();
				}

				// The written cells change the inputs of formulas, so these flags make Excel
				// recalculate on open instead of showing the template's cached results. They are
				// set only when the workbook already has a calculation properties element.
				if (workbookPart?.Workbook?.CalculationProperties != null)
				{
					workbookPart.Workbook.CalculationProperties.FullCalculationOnLoad = true;
					workbookPart.Workbook.CalculationProperties.ForceFullCalculation = true;
				}

				document.Save();
			}
			catch (Exception e)
			{
				Logger.Error(e);
				throw new ReportGenerationFailedException(
					"An error occured during report generation, see exception for details.", e);
			}
		}

		/// <summary>
		/// Adds a date-time number format and a cell format that uses it, creating the styles part,
		/// stylesheet and collections if they are missing, and returns the new format's position.
		/// Each call appends a new entry: a template with 3 cell formats gets a fourth, so
		/// DateFormatIndex is 3.
		/// </summary>
		private static StyleIndices EnsureStyleIndicesExist(WorkbookPart workbookPart)
		{
			var stylePart = workbookPart.GetPartsOfType<WorkbookStylesPart>().FirstOrDefault();
			if (stylePart == null)
				stylePart = workbookPart.AddNewPart<WorkbookStylesPart>();

			var stylesheet = stylePart.Stylesheet;
			if (stylesheet == null)
			{
				stylesheet = new Stylesheet();
				stylePart.Stylesheet = stylesheet;
			}

			var cellFormats = stylesheet.CellFormats ?? new CellFormats();
			var numberingFormats = stylesheet.NumberingFormats ?? new NumberingFormats();

			const int dateTimeFormatId = 22;

			var numberFormat = new NumberingFormat
			{
				NumberFormatId = (UInt32Value)(uint)dateTimeFormatId,
				FormatCode = "yyyy-mm-dd hh:mm:ss AM/PM"
			};

			var cellFmt = new CellFormat()
			{
				NumberFormatId = numberFormat.NumberFormatId,
				FontId = 0,
				FillId = 0,
				BorderId = 0,
				FormatId = 0,
				ApplyNumberFormat = true,
			};

			cellFormats.Append(cellFmt);
			numberingFormats.Append(numberFormat);
			stylesheet.CellFormats = cellFormats;
			stylesheet.NumberingFormats = numberingFormats;
			stylesheet.Save();

			return new StyleIndices
			{
				DateFormatIndex = (uint)cellFormats.Count() - 1
			};
		}

		object IReportExcelProvider.Generate(string templatePath)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Opens the template read-only and clones it, editable, to the output path. The source is
		/// disposed on return, while the clone belongs to the caller.
		/// </summary>
		private static SpreadsheetDocument CloneSpreadSheetDocument(string templatePath, string filenameWithExtension)
		{
			try
			{
				using var source = SpreadsheetDocument.Open(templatePath, false);
				var clone = (SpreadsheetDocument)source.Clone(filenameWithExtension, true);

				return clone;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);

				throw new ReportGenerationFailedException(
					"An error occured during closing of template document",
					ex);
			}
		}
	}
}
