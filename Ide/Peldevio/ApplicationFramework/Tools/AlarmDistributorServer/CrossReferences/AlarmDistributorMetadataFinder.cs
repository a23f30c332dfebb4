/*
 * For an AlarmDistributorServer target, adds one cross-reference metadata entry with a tooltip
 * detail. When the server's routes contain any email receivers, it also appends their count as a
 * further detail. Any other target adds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.CrossReferences {
	internal class AlarmDistributorMetadataFinder : DesignerProjectItemMetadataFinder {
		public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature containerSignature, object target, Action<TTarget, string, TSource> infoFinder) {
			if (!(target is AlarmDistributorServer alarmDistributorServer) || alarmDistributorServer == null) {
				return;
			}
			var list = new List<DesignerProjectItemMetadataDetail> {
				new DesignerProjectItemMetadataDetail("Tooltip", "ToolTip_FeatureDependentAlarmDistributorServer")
			};
			containerSignature.AddReference(new DesignerProjectItemMetadata {
				ItemName = "Service_IAlarmDistributorServer",
				Details = list
			});
			// The count detail is appended to the same list object that was assigned to Details
			// above.
			AddServerDetails(alarmDistributorServer, list);
		}

		private static void AddServerDetails(AlarmDistributorServer server, List<DesignerProjectItemMetadataDetail> serverDetails) {
			var emailReceiverCount = 0;
			var routeManager = ((IAlarmDistributorServer)server).RouteManager;
			// A null route manager or an empty route set leaves the count at zero, so no count
			// detail is added.
			var routes = ((routeManager == null) ? null : routeManager.Routes.ToArray());
			if (routes != null && routes.Length != 0) {
				// Counts email receivers across all routes; routes with receivers [email, other]
				// and [email] give 2.
				emailReceiverCount = routes.SelectMany((IRoute route) => route.Receivers).Count((IReceiver receiver) => receiver is EmailReceiver);
			}
			if (emailReceiverCount > 0) {
				serverDetails.Add(new DesignerProjectItemMetadataDetail("ToolTip_EmailReceiversCount", emailReceiverCount.ToString()));
			}
		}
	}
}
