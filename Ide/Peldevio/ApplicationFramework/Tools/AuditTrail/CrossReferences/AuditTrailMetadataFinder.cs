/*
 * Reports an audit trail's settings to the cross-reference context as one metadata item. The item
 * carries two details: whether cyclic logging is on and the maximum size. A target of any other
 * type is ignored and adds nothing.
 */
using System;
using System.Collections.Generic;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail.CrossReferences
{
	internal class AuditTrailMetadataFinder : DesignerProjectItemMetadataFinder
	{
		public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature context, object target, Action<TTarget, string, TSource> action)
		{
			var auditTrail = target as AuditTrail;
			if (auditTrail == null)
			{
				return;
			}

			var metadata = new DesignerProjectItemMetadata
			{
				ItemName = dgk.aair(118607),
				Details = new List<DesignerProjectItemMetadataDetail>
				{
					new DesignerProjectItemMetadataDetail(dgk.aair(114914), auditTrail.CyclicLogging ? dgk.aair(114888) : dgk.aair(114898)),
					new DesignerProjectItemMetadataDetail(dgk.aair(114851), auditTrail.MaxSize.ToString())
				}
			};

			context.AddReference(metadata);
		}
	}
}
