/*
 * Exports a cross-reference provider through MEF that runs DriversMetadataFinder for the project
 * item identified by the drivers item name.
 */
namespace Peldevio.ApplicationFramework.Tools.DriverProperties.CrossReference;

using System.ComponentModel.Composition;
using Core.Api.CrossReference;

using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

[Export(typeof(ICrossReferenceProvider))]
internal class DriversMetadataProvider : DesignerProjectItemMetadataProvider<DriversMetadataFinder>
{
	public DriversMetadataProvider()
		: base(ProjectManagerConstants.DriversItemName)
	{
	}
}
