/*
 * Narrows the generic designer provider so that finders are offered only for screen designer
 * project items; the concrete screen providers derive from it.
 */
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    internal abstract class ScreenDesignerCrossReferenceProvider<T> : DesignerCrossReferenceProvider<T>
        where T : ICrossReferenceFinder, new()
    {
        /// <summary>
        /// A null definition, or any item of another type, fails the is test and yields false.
        /// </summary>
        protected override bool SupportsCreatingFinderFor(ICrossReferenceItemSourceSignature definition)
        {
            return definition is IScreenDesignerProjectItem;
        }
    }
}
