/*
 * Removes output left over from a 2.x project in the folder that holds the project file being
 * converted. Convert first drops the wwwroot and Resources folders through DirectoryHelper. For
 * each entry in extensionsToDelete it then lists the top-level files whose names end with that
 * entry and deletes them. Finally it deletes the four DriverWebService assemblies by exact path.
 * Subfolders are not searched for files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	/// <summary>
	/// Class responsible for deleting 2x generated project files. 
	/// </summary>
	internal class DeleteGenerated2xFilesConverter : IProjectConverter
	{
		private readonly DirectoryHelper directoryHelper;

		/// <summary>
		/// Each entry is used as a name suffix, not a full name: GetFilePatterns prefixes it with
		/// "*", so "Log" becomes the search pattern "*Log".
		/// </summary>
		private static readonly string[] extensionsToDelete = new[]
		{
			"Peldevio.ApplicationFramework.VarManager.Plugins.ControllerVariables.DataAccess.vv.dll",
			"Peldevio.ApplicationFramework.VarManager.Model.dll",
			"Peldevio.ApplicationFramework.VarManager.TypeExtension.dll",
			"Peldevio.ApplicationFramework.VarManager.Plugins.ControllerVariables.Infrastructure.dll",
			"Log",
			"Peldevio.ApplicationFramework.VarManager.dll",
			"Peldevio.ApplicationFramework.VarManager.Utils.dll"
		};

		/// <summary>
		/// These are deleted by exact file name in the project folder, unlike the suffix entries
		/// above.
		/// </summary>
		private static readonly string[] ignoreDllsInCaseOfWebApp = new[]
		{
			"Peldevio.ApplicationFramework.Tools.DriverWebService.SignalsDatabaseAccess.dll",
			"Peldevio.ApplicationFramework.Tools.DriverWebService.WriteReadVariableDataAccess.dll",
			"Peldevio.ApplicationFramework.Tools.DriverWebService.CommunicationsExtension.dll",
			"Peldevio.ApplicationFramework.Tools.DriverWebService.ClientFiles.dll"
		};

		internal DeleteGenerated2xFilesConverter()
		{
			this.directoryHelper = new DirectoryHelper();
		}

		public void Convert(ProjectConversionContext conversionContext)
		{
			// The directory of the project file; every path below is built from it.
			var projectFilePath = Path.GetDirectoryName(conversionContext.FilePath);
			this.directoryHelper.DeleteIfExists(Path.Combine(projectFilePath, "wwwroot"));
			this.directoryHelper.DeleteIfExists(Path.Combine(projectFilePath, "Resources"));

			foreach (var extensionToDelete in extensionsToDelete)
			{
				this.DeleteFiles(this.GetFilePatterns(projectFilePath, extensionToDelete));
			}

			this.DeleteFiles(ignoreDllsInCaseOfWebApp.Select(x => Path.Combine(projectFilePath, x)));
		}

		private IEnumerable<string> GetFilePatterns(string ditrectoryPath, string extension)
		{
			return Directory.GetFiles(ditrectoryPath, "*" + extension, SearchOption.TopDirectoryOnly);
		}

		/// <summary>
		/// Paths that do not exist are skipped, so names from ignoreDllsInCaseOfWebApp that are
		/// absent cause no exception.
		/// </summary>
		private void DeleteFiles(IEnumerable<string> filesToDelete)
		{
			foreach (var file in filesToDelete)
			{
				if (File.Exists(file))
				{
					File.Delete(file);
				}
			}
		}
	}
}
