/*
 * Exports, through MEF, an ICrossReferenceProvider that keeps every inherited designer default and
 * creates its DDXCrossReferenceFinder by reflection.
 */
using System.ComponentModel.Composition;

using Core.Api.CrossReference;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class DDXCrossReferenceProvider : DesignerCrossReferenceProvider<DDXCrossReferenceFinder>
    {
        /// <summary>
        /// Reports DataItems, the same category as the data item and data connection string
        /// providers.
        /// </summary>
        protected override string CategoryName { get { return CrossReferenceTypes.DataItems.ToString(); } }
    }
}
