/*
 * Exports through MEF a provider that runs the tags-in-expressions finder with no constructor
 * arguments, and reports its results under DataReferences, shared with the script tag provider.
 */
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class TagsInExpressionsCrossReferenceProvider : DesignerCrossReferenceProvider<TagsInExpressionsCrossReferenceFinder>
    {
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.DataReferences.ToString(); }
        }
    }
}
