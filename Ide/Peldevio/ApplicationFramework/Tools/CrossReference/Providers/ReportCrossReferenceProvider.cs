#define IS_REPORT_CROSS_REFERENCE_ENABLED

using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class ReportCrossReferenceProvider : DesignerCrossReferenceProvider<Finders.ReportCrossReferenceFinder>
    {
#if IS_REPORT_CROSS_REFERENCE_ENABLED
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.Report.ToString(); }
        }
#endif
    }
}
