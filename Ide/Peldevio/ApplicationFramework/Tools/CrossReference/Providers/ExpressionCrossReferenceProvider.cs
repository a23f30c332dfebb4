/*
 * Exports a provider that files expression references under the Expressions category using only
 * base defaults, so rebinding is unsupported and CreateCrossReferenceRebinder throws
 * NotSupportedException.
 */
using System.ComponentModel.Composition;

using Core.Api.CrossReference;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class ExpressionCrossReferenceProvider : DesignerCrossReferenceProvider<ExpressionCrossReferenceFinder>
    {
        protected override string CategoryName { get { return CrossReferenceTypes.Expressions.ToString(); } }
    }
}
