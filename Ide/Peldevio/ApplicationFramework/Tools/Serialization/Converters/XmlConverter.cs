/*
 * Base class for XML-based converters, where each IXmlConverter method is implemented explicitly
 * and forwards to a protected virtual counterpart that returns false. A subclass overrides only
 * the conversions it handles and inherits false for the rest. File deletion goes through a
 * FileHelper that is created on first use unless one was assigned through the internal setter.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	using System.Collections.Generic;
	using System.Xml.Linq;

	using Peldevio.ApplicationFramework.Common.Utilities;
	using Peldevio.ApplicationFramework.Interfaces;

	public abstract class XmlConverter : ConverterBase, IXmlConverter
	{
		private FileHelper _fileHelper;

		public FileHelper FileHelper
		{
			// Creates the helper on first access; a helper set beforehand through the internal
			// setter is used instead.
			get { return _fileHelper ?? (_fileHelper = new FileHelper()); }
			internal set { _fileHelper = value; }
		}

		/// <summary>
		/// Explicit implementation keeps these entry points off the class's public surface, so
		/// callers reach them only through IXmlConverter.
		/// </summary>
		bool IXmlConverter.ConvertProject(string folderPath, XDocument document)
		{
			return ConvertProject(folderPath, document);
		}

		protected virtual bool ConvertProject(string folderPath, XDocument document)
		{
			return false;
		}

		bool IXmlConverter.ConvertTerminal(string folderPath)
		{
			return ConvertTerminal(folderPath);
		}

		protected virtual bool ConvertTerminal(string folderPath)
		{
			return false;
		}

		bool IXmlConverter.ConvertDesigner(string folderPath, XDocument document)
		{
			return ConvertDesigner(folderPath, document);
		}

		protected virtual bool ConvertDesigner(string folderPath, XDocument document)
		{
			return false;
		}

		bool IXmlConverter.ConvertXaml(XDocument document)
		{
			return ConvertXaml(document);
		}

		protected virtual bool ConvertXaml(XDocument document)
		{
			return false;
		}

		bool IXmlConverter.ConvertCrossReferenceFiles(IEnumerable<string> criFileNames)
		{
			return ConvertCrossReferenceFiles(criFileNames);
		}

		bool IXmlConverter.ConvertTypeReferenceFiles(IEnumerable<string> criFileNames)
		{
			return ConvertTypeReferenceFiles(criFileNames);
		}

		bool IXmlConverter.ConvertConfigurationFile(string folderPath, XDocument document)
		{
			return ConvertConfigurationFile(folderPath, document);
		}

		protected virtual bool ConvertCrossReferenceFiles(IEnumerable<string> criFileNames)
		{
			return false;
		}

		protected virtual bool ConvertTypeReferenceFiles(IEnumerable<string> criFileNames)
		{
			return false;
		}

		protected virtual bool ConvertConfigurationFile(string folderPath,
			XDocument document)
		{
			return false;
		}

		/// <summary>
		/// Returns true whether or not any file existed, including for an empty sequence.
		/// </summary>
		protected bool DeleteFiles(IEnumerable<string> fileNames)
		{
			foreach (var fileName in fileNames)
			{
				DeleteFileSafe(fileName);
			}

			return true;
		}

		/// <summary>
		/// Checks existence first, so a missing path is skipped rather than passed to Delete.
		/// </summary>
		protected void DeleteFileSafe(string filePath)
		{
			if (FileHelper.Exists(filePath))
			{
				FileHelper.Delete(filePath);
			}
		}
	}
}
