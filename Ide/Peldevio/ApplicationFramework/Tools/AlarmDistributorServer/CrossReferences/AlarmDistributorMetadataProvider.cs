/*
 * Exported through MEF as an ICrossReferenceProvider, it passes "AlarmDistributorServer" to the
 * generic base, which is bound to AlarmDistributorMetadataFinder.
 */
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.CrossReferences {
	[Export(typeof(ICrossReferenceProvider))]
	internal class AlarmDistributorMetadataProvider : DesignerProjectItemMetadataProvider<AlarmDistributorMetadataFinder> {
		public AlarmDistributorMetadataProvider()
			: base("AlarmDistributorServer") {
		}
	}
}
