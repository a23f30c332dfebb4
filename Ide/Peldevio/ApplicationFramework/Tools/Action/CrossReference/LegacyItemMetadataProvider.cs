/*
 * Exports a cross-reference provider for the language-issues category whose finder is
 * LegacyItemFinder, and adds LegacyItemMetadata to the types the provider maps for XML storage.
 * GetAdditionalTypes yields the extra types, and AdditionalXmlStorageTypes wraps each one in an
 * XmlStorageMapping.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Providers;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
using Peldevio.ApplicationFramework.Tools.Screen.CrossReference;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;

namespace Peldevio.ApplicationFramework.Tools.Action.CrossReference
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class LegacyItemMetadataProvider : DesignerCrossReferenceProvider<LegacyItemFinder>
    {
        /// <inheritdoc cref="CrossReferenceProvider.CategoryName"/>
        protected override string CategoryName => Properties.Resources.LanguageIssuesCrossReferenceCategoryDisplayName;

        private IEnumerable<Type> GetAdditionalTypes()
        {
            yield return typeof(LegacyItemMetadata);
        }

        protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get
            {
                // The query runs again on each enumeration and builds new mapping objects each
                // time; to store another type, add a further yield in GetAdditionalTypes.
                return from a in GetAdditionalTypes()
                       select new XmlStorageMapping(a);
            }
        }
    }
}
