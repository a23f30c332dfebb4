/*
 * Registers, through its MEF export, a screen-only provider that finds screen ID references and
 * places them under the Actions category, like the action providers do. Because it derives from
 * the screen designer base, it handles only screen designer items. It adds the screen ID item type
 * to the extra XML storage mappings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class ScreenDesignerIdCrossReferenceProvider : ScreenDesignerCrossReferenceProvider<ScreenIdCrossReferenceFinder>
    {
        protected override string CategoryName
        {
            get { return CrossReferenceTypes.Actions.ToString(); }
        }

        private IEnumerable<Type> GenerateCrossReferenceTypes()
        {
            yield return typeof(ScreenIDCrossReferenceItem);
        }

        /// <summary>
        /// Each enumeration reruns the iterator and wraps its single type,
        /// ScreenIDCrossReferenceItem, in a new XmlStorageMapping.
        /// </summary>
        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get { return GenerateCrossReferenceTypes().Select(z => new XmlStorageMapping(z)); }
        }
    }
}
