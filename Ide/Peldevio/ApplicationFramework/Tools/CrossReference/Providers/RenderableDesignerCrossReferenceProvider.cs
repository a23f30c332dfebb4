/*
 * Registers, through its MEF export, the provider that finds renderable references and groups them
 * under the Renderables category. Its only setup is handing the target-dependent base the
 * container's target service together with the standard platform.
 */
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class RenderableDesignerCrossReferenceProvider : TargetDepenedentScreenDesignerCrossReferenceProvider<RenderableCrossReferenceFinder>
    {
        /// <summary>
        /// The target service is requested through the container's lazy getter rather than fetched
        /// directly, and TargetPlatform.Standard is the platform passed to the base.
        /// </summary>
        public RenderableDesignerCrossReferenceProvider() : base(ServiceContainerCF.GetServiceLazy<ITargetService>(), TargetPlatform.Standard)
        {
        }

        protected override string CategoryName
        {
            get { return CrossReferenceTypes.Renderables.ToString(); }
        }
    }
}
