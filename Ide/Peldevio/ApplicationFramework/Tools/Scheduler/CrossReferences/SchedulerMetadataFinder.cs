/*
 * Supplies cross-reference metadata for scheduler designer items. The finder turns a Scheduler
 * target into one metadata entry with its job count, and the provider, exported through MEF as an
 * ICrossReferenceProvider, ties that finder to a file extension string.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
using Peldevio.ApplicationFramework.Tools.Scheduler;

namespace Peldevio.ApplicationFramework.Tools.Scheduler.CrossReferences
{
    internal class SchedulerMetadataFinder : DesignerProjectItemMetadataFinder
    {
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature container, object target, System.Action<TTarget, string, TSource> addTargetSourceReference)
        {
            // The as-cast returns null for anything that is not a Scheduler, so such targets add
            // no reference.
            var schedulerBlock = target as Scheduler;

            if (schedulerBlock == null)
            {
                return;
            }

            // Adds one entry per scheduler. The second detail is the current SchedulerJobs count
            // as text, e.g. "3" for three jobs, while the first detail is a fixed text.
            container.AddReference(new DesignerProjectItemMetadata
                                   {
                                       ItemName = "Scheduler",
                                       Details = new List<DesignerProjectItemMetadataDetail>
                                                 {
                                                     new DesignerProjectItemMetadataDetail("Number of Scheduler Jobs", "N/A"),
                                                     new DesignerProjectItemMetadataDetail("Actual Scheduler Jobs", schedulerBlock.SchedulerJobs.Count.ToString())
                                                 }
                                   });
        }
    }

    [Export(typeof(ICrossReferenceProvider))]
    internal class SchedulerMetadataProvider : DesignerProjectItemMetadataProvider<SchedulerMetadataFinder>
    {
        public SchedulerMetadataProvider()
            : base(".scherule")
        {
        }
    }
}
