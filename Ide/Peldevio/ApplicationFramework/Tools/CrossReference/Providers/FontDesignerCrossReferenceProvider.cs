#define IS_FONT_CROSS_REFERENCE_ENABLED

using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class FontDesignerCrossReferenceProvider : TargetDepenedentScreenDesignerCrossReferenceProvider<FontCrossReferenceFinder>
    {
        public FontDesignerCrossReferenceProvider() : base(ServiceContainerCF.GetServiceLazy<ITargetService>(), TargetPlatform.Windows) { }

#if IS_FONT_CROSS_REFERENCE_ENABLED
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.Font.ToString(); }
        }
#endif
    }
}
