/*
 * Exports through MEF a screen font cross-reference provider that runs the screen font finder and
 * passes its base a lazily fetched target service with the Windows platform.
 */
using Core.Api.CrossReference;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class ScreenFontDesignerCrossReferenceProvider : TargetDepenedentScreenDesignerCrossReferenceProvider<ScreenFontCrossReferenceFinder>
    {
        public ScreenFontDesignerCrossReferenceProvider()
            : base(ServiceContainerCF.GetServiceLazy<ITargetService>(), Core.Api.Platform.TargetPlatform.Windows)
        {
        }

        /// <summary>
        /// The enum's ToString gives the member name, References, which is the same category the
        /// URI provider uses.
        /// </summary>
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.References.ToString(); }
        }
    }
}
