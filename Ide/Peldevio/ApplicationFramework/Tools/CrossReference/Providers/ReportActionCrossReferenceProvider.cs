/*
 * Registers, through its MEF export, the provider that looks for action references in reports and
 * reports them under the Actions category. Its finder type and all other behaviour come from the
 * generic designer base.
 */
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class ReportActionCrossReferenceProvider : DesignerCrossReferenceProvider<ReportActionCrossReferenceFinder>
    {
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.Actions.ToString(); }
        }
    }
}
