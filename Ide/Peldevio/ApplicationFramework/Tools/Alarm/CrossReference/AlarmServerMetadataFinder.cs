/*
 * Builds summary metadata for an alarm server so the cross-reference tooling can show it. The
 * finder adds a count entry, and in most modes a configuration entry, to the given container. The
 * exported provider hooks this finder into the tooling through MEF.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.Alarm.CrossReference
{
	internal class AlarmServerMetadataFinder : DesignerProjectItemMetadataFinder
	{
		public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature referenceContainer, object target, Action<TTarget, string, TSource> onDiscovered)
		{
			// Targets of any other type are ignored, so the finder adds nothing for them.
			AlarmServer alarmServer = target as AlarmServer;
			if (alarmServer == null)
			{
				return;
			}
			// The item total sums every group's item count; two groups holding 3 and 5 items
			// report 8.
			referenceContainer.AddReference(new DesignerProjectItemMetadata
			{
				ItemName = "Count",
				Details = new List<DesignerProjectItemMetadataDetail>
				{
					new DesignerProjectItemMetadataDetail("Alarm Groups:", alarmServer.AlarmGroups.Count.ToString()),
					new DesignerProjectItemMetadataDetail("Alarm Items:", alarmServer.AlarmGroups.Sum((IAlarmGroup g) => g.AlarmItems.Count)
						.ToString())
				}
			});
			// Only GeneratorTester mode skips the configuration entry; every other mode gets it.
			if (alarmServer.ServerMode != AlarmServerMode.GeneratorTester)
			{
				referenceContainer.AddReference(new DesignerProjectItemMetadata
				{
					ItemName = "Configuration",
					Details = new List<DesignerProjectItemMetadataDetail>
					{
						new DesignerProjectItemMetadataDetail("Generator", "Input/output generator.")
					}
				});
			}
		}
	}

	[Export(typeof(ICrossReferenceProvider))]
	internal class AlarmServerMetadataProvider : DesignerProjectItemMetadataProvider<AlarmServerMetadataFinder>
	{
		public AlarmServerMetadataProvider()
			: base("PROVIDER_NAME")
		{
		}
	}
}
