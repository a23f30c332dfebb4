/*
 * Exports through MEF a provider that runs the script tag finder and reports its results under
 * DataReferences, the same category the tags-in-expressions provider uses.
 */
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    public class ScriptTagCrossReferenceProvider : DesignerCrossReferenceProvider<ScriptTagCrossReferenceFinder>
    {
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.DataReferences.ToString(); }
        }
    }
}
