/*
 * Exports a designer provider whose DataItemCrossReferenceFinder is created reflectively by the
 * base class. It accepts only DesignerProjectItem signatures and supports finding but not
 * rebinding.
 */
using System.ComponentModel.Composition;

using Core.Api.CrossReference;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class DataItemCrossReferenceProvider : DesignerCrossReferenceProvider<DataItemCrossReferenceFinder>
    {
        protected override string CategoryName { get { return CrossReferenceTypes.DataItems.ToString(); } }
    }
}
