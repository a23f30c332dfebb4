/*
 * Exports through MEF a URI cross-reference provider on the screen designer base; its results go
 * under References, and it adds one XML storage mapping for URI cross-reference items.
 */
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class UriDesignerCrossReferenceProvider : ScreenDesignerCrossReferenceProvider<UriCrossReferenceFinder>
    {
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.References.ToString(); }
        }

        /// <summary>
        /// Adding another yield here adds a further mapping without changing the property below.
        /// </summary>
        private IEnumerable<Type> GetXmlStorageTypes()
        {
            yield return typeof(UriCrossReferenceItem);
        }

        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get { return this.GetXmlStorageTypes().Select(x => new XmlStorageMapping(x)); }
        }
    }
}
