/*
 * Rewrites class identifiers in the project's driver file. Convert passes the project file's
 * directory to UpdateDriversClassId, which loads the matching file as XML and collects its
 * DataSourceContainer elements. The file is skipped when the first container declares a RealTime
 * or Runtime data source type. Otherwise, attributes named like XmlSerializerTool.PropertyName
 * whose value contains the OpcClient script name are rewritten with ProgIdConverter.GetProgId, and
 * the file is saved back in place.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	using Core.Api.Service;
	using Core.Api.Utilities;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Tools.ControllerManager;
	using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
	using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;

	/// <summary>
	/// Class responsible for replacing old driverIds by new ones in the drivers files.
	/// </summary>
	internal class DriversNameChangeConverter : IProjectConverter
	{
		private const string DriverExtensionWithoutDot = "Driver";
		private const string BrandLogoName = "ToolsCF";
		private const string ScriptName = "Peldevio.ApplicationFramework.Tools.OpcClient";
		private const string DataSourceContainerName = "DataSourceContainer";
		private const string DataSourceTypeAttributeName = "DataSourceType";
		/// <summary>
		/// Read through Value in UpdateDriversClassId, so IBrandService is resolved on the first
		/// conversion rather than at construction.
		/// </summary>
		private readonly ILazy<IBrandService> brandService;
		private readonly ProgIdConverter progIdConverter;

		/// <summary>
		/// Initializes a new instance of the <see cref="DriversNameChangeConverter"/> class.
		/// </summary>
		public DriversNameChangeConverter()
		: this(ServiceContainerCF.GetServiceLazy<IBrandService>(), new ProgIdConverter())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DriversNameChangeConverter"/> class.
		/// </summary>
		/// <param name="brandService">The brand service.</param>
		/// <param name="controllerManager">The prog id converter.</param>
		private DriversNameChangeConverter(ILazy<IBrandService> brandService, ProgIdConverter controllerManager)
		{
			this.brandService = brandService;
			this.progIdConverter = controllerManager;
		}

		/// <summary>
		/// Converts drivers files' id name using <see cref="ProgIdConverter" />
		/// </summary>
		/// <param name="context">ProjectConversionContext</param>
		public void Convert(ProjectConversionContext context)
		{
			this.UpdateDriversClassId(Path.GetDirectoryName(context.FilePath));
		}

		/// <summary>
		/// Updates driver's <c>ClassId</c> from project directory.
		/// </summary>
		/// <param name="driverDirectory">The driver directory.</param>
		/// <returns>Whether a driver file has been updated. </returns>
		private bool UpdateDriversClassId(string driverDirectory)
		{
			bool fileConverted = false;
			// The pattern has no wildcard, so it matches only the file named "Driver" plus the
			// brand's extension; the array is empty when that file is absent.
			var driverFiles = Directory.GetFiles(driverDirectory, DriverExtensionWithoutDot + this.brandService.Value.FileExtension);
			foreach (var driverFile in driverFiles)
			{
				var document = XDocument.Load(driverFile, LoadOptions.None);

				var dataSourceContainerNodes = XmlTraverserHelper.ApplyForAllDescendant(document, DataSourceContainerName);
				if (dataSourceContainerNodes == null)
				{
					continue;
				}

				if (dataSourceContainerNodes.Any())
				{
					if (IsDataSourceTypeService(dataSourceContainerNodes))
					{
						continue;
					}

					// Takes the first attribute of each container whose local name equals
					// XmlSerializerTool.PropertyName, ignoring case, and keeps those whose value
					// contains ScriptName, also ignoring case; the query is lazy and is evaluated
					// by Any and again by ToList.
					var classIdNodesAttributes = dataSourceContainerNodes.Select(x => x.Attributes().FirstOrDefault(i => i.Name.LocalName.Equals(XmlSerializerTool.PropertyName, System.StringComparison.InvariantCultureIgnoreCase))).Where(i => StringExtensions.ContainsIgnoreCase(i.Value, ScriptName));
					if (classIdNodesAttributes == null)
					{
						continue;
					}

					if (classIdNodesAttributes.Any())
					{
						// ToList materialises the attributes before their values change, and the
						// document is saved only when at least one attribute matched, so untouched
						// files are not rewritten.
						classIdNodesAttributes.ToList().ForEach(this.ReplaceClassIdName);
						document.Save(driverFile);
						fileConverted = true;
					}
				}
			}

			return fileConverted;
		}

		private bool IsDataSourceTypeService(IEnumerable<XElement> dataSourceContainerNodes)
		{
			var dataSourceTypeAttributes = this.GetDataSourceTypeAttributes(dataSourceContainerNodes, DataSourceTypeAttributeName);
			// Only the first container's DataSourceType is compared, case-sensitively, against the
			// enum names; a missing attribute yields null and the file goes on to be converted.
			if (dataSourceTypeAttributes.FirstOrDefault()?.Value == DataSourceType.RealTime.ToString()
				|| dataSourceTypeAttributes.FirstOrDefault()?.Value == DataSourceType.Runtime.ToString())
			{
				return true;
			}

			return false;
		}

		private IEnumerable<XAttribute> GetDataSourceTypeAttributes(
			IEnumerable<XElement> dataSourceContainerNodes, string dataSourceTypeAttributeName)
		{
			return dataSourceContainerNodes.Select(node => node.Attributes().FirstOrDefault(attr => attr.Name.LocalName.Equals(dataSourceTypeAttributeName, System.StringComparison.InvariantCultureIgnoreCase)));
		}

		private void ReplaceClassIdName(XAttribute classIdName)
		{
			classIdName.Value = this.progIdConverter.GetProgId(classIdName.Value);
		}
	}
}
