/*
 * Supplies the IXSATO naming rules for compressed project files: a fixed .p87 extension, a file
 * path built from a directory and a name, and a localized file-dialog filter.
 */
using System.IO;

using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.ZipFileExtension
{
	internal class IXSATOZipFileExtensionService : IZipFileExtensionService
	{
		public string GetZipFileName(string targetDirectory, string fileName)
		{
			// ChangeExtension replaces any existing extension. For example, "C:\P" with
			// "Plant.zip" becomes "C:\P\Plant.p87".
			return Path.ChangeExtension(Path.Combine(targetDirectory, fileName), CompressedFileExtension);
		}

		public string CompressedFileExtension => ".p87";
		/// <summary>
		/// Produces "&lt;translated text&gt; (*.p87)|*.p87", the display text and the pattern
		/// separated by a bar.
		/// </summary>
		public string CompressedFilesFilter => string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.CompressedFiles) + " (*{0})|*{0}", CompressedFileExtension);
	}
}
