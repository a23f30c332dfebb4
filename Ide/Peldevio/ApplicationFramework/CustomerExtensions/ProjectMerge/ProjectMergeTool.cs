/*
 * Registers the project merger as a lazily created service of this IDE tool. The first request
 * builds it through MEF composition over the assembly that declares IProjectMerger, and later
 * requests reuse that registration.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge
{
    [PeldevioTool]
    public class ProjectMergeTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            RegisterServiceLazy<IProjectMerger>(CreateProjectRepairerInstance);

            base.RegisterServices();
        }

        private IProjectMerger CreateProjectRepairerInstance()
        {
            var catalog = new CompositionContainer(new AssemblyCatalog(typeof(IProjectMerger).Assembly));
            // Satisfies any imports on this tool from the same container before the merger export
            // is fetched. GetExportedValue throws unless exactly one IProjectMerger export is
            // found.
            catalog.ComposeParts(this);

            return catalog.GetExportedValue<IProjectMerger>();
        }
    }
}
