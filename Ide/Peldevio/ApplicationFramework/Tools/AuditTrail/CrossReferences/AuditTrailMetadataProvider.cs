/*
 * Exports the audit trail cross-reference provider through MEF. It passes a fixed key to the
 * generic base provider, which uses AuditTrailMetadataFinder to build the metadata.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail.CrossReferences
{
	/// <summary>
	/// The Export attribute lets MEF composition find this class as an ICrossReferenceProvider.
	/// </summary>
	[Export(typeof(ICrossReferenceProvider))]
	internal class AuditTrailMetadataProvider : DesignerProjectItemMetadataProvider<AuditTrailMetadataFinder>
	{
		public AuditTrailMetadataProvider()
			: base(dgk.aair(114782)) { }
	}
}
