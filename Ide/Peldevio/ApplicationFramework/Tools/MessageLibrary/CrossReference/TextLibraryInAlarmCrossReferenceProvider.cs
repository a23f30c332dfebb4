/*
 * Exported through MEF as a cross-reference provider that runs the alarm text-library finder under
 * the same category name as that finder. It also maps TextLibraryCrossReferenceItem for XML
 * storage, so the references that finder adds can be stored.
 */
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference;
using Peldevio.ApplicationFramework.Tools.CrossReference.Providers;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.MessageLibrary.CrossReference
{
    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class TextLibraryInAlarmCrossReferenceProvider : DesignerCrossReferenceProvider<TextLibraryInAlarmCrossReferenceFinder>
    {
        #region Protected Methods

        protected override string CategoryName
        {
            get { return CrossReferenceTypes.TextLibraryInAlarmCrossReference.ToString(); }
        }

        /// <summary>
        /// Adding another yield line here maps one more content type for storage.
        /// </summary>
        private IEnumerable<Type> RelevantContentTypes()
        {
            yield return typeof(TextLibraryCrossReferenceItem);
        }

        protected override IEnumerable<Core.Api.CrossReference.Storage.XmlStorageMapping> AdditionalXmlStorageTypes
        {
            // Each type becomes one XmlStorageMapping; the sequence is lazy and is rebuilt on
            // every read.
            get { return RelevantContentTypes().Select(x => new XmlStorageMapping(x)); }
        }
        #endregion Protected Methods
    }
}
