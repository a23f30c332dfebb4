/*
 * Exported through MEF as an ICrossReferenceProvider. It plugs ActionAliasCrossReferenceFinder
 * into the designer cross-reference infrastructure under the Actions category. It also declares
 * ActionCrossReferenceItem as an extra XML storage type so those items can be serialised.
 */
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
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
    internal sealed class ActionAliasCrossReferenceProvider : DesignerCrossReferenceProvider<ActionAliasCrossReferenceFinder>
	{
		#region Overrides of DesignerCrossReferenceProvider<ActionAliasCrossReferenceFinder>

		protected override string CategoryName
		{
			get
			{
				return CrossReferenceTypes.Actions.ToString();
			}
		}

		protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
		{
			get
			{
				// The iterator is lazy, so each read of this property builds a new sequence of
				// mappings.
				return FindSerializableCrossReferenceDataTypes().Select(t => new XmlStorageMapping(t));
			}
		}

		/// <summary>
		/// Yields exactly one type. Another stored item type would need its own yield return here.
		/// </summary>
		private IEnumerable<Type> FindSerializableCrossReferenceDataTypes()
		{
			yield return typeof(ActionCrossReferenceItem);
		}

		#endregion
	}
}
