/*
 * Exports, through MEF, a cross-reference provider in the Font category that can find references
 * but cannot rebind them or validate unpersisted items. Finders are offered only for designer
 * project items. Each request gets a new LanguageFontCrossReferenceFinder, and the passed item
 * source is not used.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.Font.CrossReference
{
	[Export( typeof( ICrossReferenceProvider ) )]
	public sealed class LanguageFontCrossReferenceProvider : ICrossReferenceProvider
	{
		public IEnumerable<XmlStorageMapping> AdditionalXmlStorageMapping
		{
			// Yields a single mapping, for the CrossReferenceItem type.
			get { yield return new XmlStorageMapping( typeof( CrossReferenceItem ) ); }
		}

		public string CategoryName => Peldevio.ApplicationFramework.Interfaces.CrossReferenceTypes.Font.ToString();

		public bool SupportsFinding => true;

		public bool SupportsRebinding => false;

		public bool SupportsUnpersistedValidation => false;

		public ICrossReferenceFinder CreateFinder( ICrossReferenceItemSourceSignature itemSource )
		{
			return new LanguageFontCrossReferenceFinder();
		}

		public ICrossReferenceRebinder CreateCrossReferenceRebinder()
		{
			throw new System.NotImplementedException();
		}

		public bool SupportsCreatingFinderFor( ICrossReferenceItemSourceSignature itemSource )
		{
			// This is a type test, so a null itemSource returns false.
			return itemSource is Peldevio.ApplicationFramework.Interfaces.IDesignerProjectItem;
		}
	}
}
