/*
 * Registers, through its MEF export, a designer cross-reference provider that finds action
 * references in recipe documents and files them under the Actions category. It builds its own
 * finder from that category name rather than leaving creation to the generic base. It also lists
 * the action item type as an extra XML storage mapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.Recipe;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;


namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class RecipeActionCrossReferenceProvider : DesignerCrossReferenceProvider<ActionCrossReferenceFinder<Recipe.Recipe>>
    {
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.Actions.ToString(); }
        }

        /// <summary>
        /// The target is never consulted: each call returns a new finder for the Recipe type, built
        /// with the category name as its only constructor argument.
        /// </summary>
        protected override ICrossReferenceFinder CreateFinder(ICrossReferenceItemSourceSignature target)
        {
            return new ActionCrossReferenceFinder<Recipe.Recipe>(CategoryName);
        }

        private IEnumerable<Type> GenerateCrossReferenceTypes()
        {
            yield return typeof(ActionCrossReferenceItem);
        }


        /// <summary>
        /// Built lazily from the iterator above, so each enumeration yields one fresh mapping for
        /// ActionCrossReferenceItem. Adding a type means adding another yield return there.
        /// </summary>
        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get { return GenerateCrossReferenceTypes().Select(z => new XmlStorageMapping(z)); }
        }
    }
}
