/*
 * Adds two metadata entries describing a data source container's driver to a cross-reference
 * signature. One entry carries the driver version, and the other is a license-number item keyed by
 * a derived driver name. Targets that are not DataSourceContainer instances, or that have an empty
 * Driver, add nothing.
 */
namespace Peldevio.ApplicationFramework.Tools.DriverProperties.CrossReference;

using System;
using System.Collections.Generic;
using System.IO;
using Core.Api.CrossReference;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

internal class DriversMetadataFinder : DesignerProjectItemMetadataFinder
{
	public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature signature,
		object target, Action<TTarget, string, TSource> addReferenceFunc)

	{
		if (target is not DataSourceContainer dataSourceContainer)
		{
			return;
		}

		if (string.IsNullOrEmpty(dataSourceContainer?.Driver))
		{
			return;
		}

		// Only the text before the first Environment.NewLine is kept, so "4.2" followed by a
		// newline and further lines becomes "4.2". An empty version stays "".
		var driverVersion = "";
		if (!string.IsNullOrEmpty(dataSourceContainer.DriverVersion))
		{
			var newLineIndex = dataSourceContainer.DriverVersion.IndexOf(Environment.NewLine);
			driverVersion = newLineIndex < 0 ?
				dataSourceContainer.DriverVersion :
				dataSourceContainer.DriverVersion.Substring(0, newLineIndex);
		}

		var dotIndex = dataSourceContainer.Driver.IndexOf('.');
		var driverFormat = dataSourceContainer.DriverFormat;
		// GEN2 drivers take the file name without extension from the initialization string; other
		// drivers take the text before the first dot in Driver. Spaces are then removed, so "My
		// Driver.x" gives "MyDriver".
		var driverName =
				(driverFormat.Equals(Interfaces.Constants.DriverFormat.GEN2) ?
				Path.GetFileNameWithoutExtension(dataSourceContainer.DriverInitializationString) :
				dataSourceContainer.Driver.Substring(0, dotIndex))
			.Replace(" ", string.Empty);
		signature.AddReference(
			new DesignerProjectItemMetadata()
			{
				ItemName = ProjectManagerConstants.DesignerProjectItemVersion,
				Details = new List<DesignerProjectItemMetadataDetail>()
				{
					new DesignerProjectItemMetadataDetail(ProjectManagerConstants.DesignerProjectItemName,
						driverVersion)
				},
			});

		signature.AddReference(
			new DesignerProjectItemMetadata()
			{
				ItemName = ProjectManagerConstants.DesignerProjectItemLicenseNumber,
				Details = new List<DesignerProjectItemMetadataDetail>()
				{
					new DesignerProjectItemMetadataDetail(driverName,
						ProjectManagerConstants.DesignerProjectItemNumbers)
				},
			});
	}
}
