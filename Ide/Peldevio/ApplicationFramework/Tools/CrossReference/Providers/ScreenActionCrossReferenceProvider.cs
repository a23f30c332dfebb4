/*
 * Registers, through its MEF export, the provider that finds action references in screen designs
 * under the Actions category. It overrides finder creation so that the generic action finder is
 * built for the Screen type with that category name.
 */
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class ScreenActionCrossReferenceProvider : DesignerCrossReferenceProvider<ActionCrossReferenceFinder<Screen.ScreenDesign.Screen>>
    {
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.Actions.ToString(); }
        }

        /// <summary>
        /// Ignores the target and returns a new finder on each call. The category name has to be
        /// passed in here because the finder is constructed with it.
        /// </summary>
        protected override ICrossReferenceFinder CreateFinder(ICrossReferenceItemSourceSignature target)
        {
            return new ActionCrossReferenceFinder<Screen.ScreenDesign.Screen>(CategoryName);
        }
    }
}
