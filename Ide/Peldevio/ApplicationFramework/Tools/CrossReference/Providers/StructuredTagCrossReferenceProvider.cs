/*
 * Registers, through its MEF export, the provider that finds structured tag references and files
 * them under the StructuredTags category. It relies on the generic designer base for its finder
 * and for all other behaviour.
 */
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class StructuredTagCrossReferenceProvider : DesignerCrossReferenceProvider<StructuredTagCrossReferenceFinder>
    {
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.StructuredTags.ToString(); }
        }
    }
}
