/*
 * Exported through MEF as an ICrossReferenceProvider. It attaches
 * WebBrowserSecurityReferenceFinder to the screen designer under a "WebBrowserSecurity" category.
 * It registers WebBrowserSecurityReferenceItem for XML storage.
 */
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
	[Export(typeof(ICrossReferenceProvider))]
	internal sealed class WebBrowserSecurityReferenceProvider : ScreenDesignerCrossReferenceProvider<WebBrowserSecurityReferenceFinder>
	{
		#region	ScreenDesignerCrossReferenceProvider<WebBrowserSecurityReferenceFinder>

		protected override string CategoryName
		{
			get
			{
				// This is a literal string, unlike the categories taken from CrossReferenceTypes.
				return "WebBrowserSecurity";
			}
		}

		protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
		{
			get
			{
				return FindSerializableCrossReferenceDataTypes().Select(t => new XmlStorageMapping(t));
			}
		}

		private IEnumerable<Type> FindSerializableCrossReferenceDataTypes()
		{
			// Only one item type is mapped for XML storage.
			yield return typeof(WebBrowserSecurityReferenceItem);
		}

		#endregion
	}
}
