/*
 * Deletes the cross-reference and type-reference files that a reference helper finds for the
 * project being converted. The public constructor resolves the helper lazily from the service
 * container, so it is fetched only on the first Convert call. A constructor flag can turn off the
 * cross-reference lookup, leaving only type-reference files to delete.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Converters
{
	using System.IO;
	using System.Linq;
	using System.Threading.Tasks;

	using Core.Api.Service;
	using Core.Api.Utilities;

	using Interfaces;

	using Serialization.Conversion.Pipeline.Contexts;
	using Serialization.Conversion.Pipeline.Interfaces;

	using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;

	internal class RemoveCrossReferenceAndTypeReferenceFilesConverter : IProjectConverter
	{
		private readonly ILazy<IProjectConversionReferenceHelper> _projectConversionReferenceHelper;
		private readonly bool _kioskSkipCriRemoval;

		public RemoveCrossReferenceAndTypeReferenceFilesConverter(bool kioskSkipCriRemoval = false) : this(ServiceContainerCF.GetServiceLazy<IProjectConversionReferenceHelper>())
		{
			_kioskSkipCriRemoval = kioskSkipCriRemoval;
		}

		/// <summary>
		/// The flag keeps its default of false here, so cross-reference files are deleted when only
		/// this constructor runs.
		/// </summary>
		internal RemoveCrossReferenceAndTypeReferenceFilesConverter(ILazy<IProjectConversionReferenceHelper> helper)
		{
			_projectConversionReferenceHelper = helper;
		}

		public void Convert(ProjectConversionContext context)
		{
			// With the flag set, the cross-reference helper is never called and only
			// type-reference paths are collected.
			var filesCri = (_kioskSkipCriRemoval) ? Enumerable.Empty<string>() : _projectConversionReferenceHelper.Value.GetCrossReferenceFiles(context.ProjectPath, context.XmlDocument);
			var filesTri = _projectConversionReferenceHelper.Value.GetTypeReferenceFiles(context.ProjectPath, context.XmlDocument);
			var files = filesCri.Concat(filesTri);

			// Deletes files concurrently; the existence check skips paths that are already gone.
			Parallel.ForEach(files, filePath =>
			{
				if (File.Exists(filePath))
				{
					File.Delete(filePath);
				}
			});
		}
	}
}
