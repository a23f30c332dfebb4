using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Utilities;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
	/// <summary>
	/// Cross reference for decorated animations items
	/// </summary>
	[XmlTypeAttribute("DecoratedItem")]
	public class DecoratedCrossReferenceItem : Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem, IDecoratedCrossReferenceItem
	{
		/// <summary>
		/// serialization 
		/// </summary>
		public DecoratedCrossReferenceItem()
		{

		}

		/// <summary>
		/// constructor
		/// <see cref="Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem"/>
		/// </summary>
		/// <remarks>
		/// The main usage of the item with this constructor will be when refering from a DataItem, but may be
		/// used for refering from other elements also.
		/// </remarks>
		public DecoratedCrossReferenceItem(string targetFullName, string targetPropertyName, string sourceFullName)
			: base(targetFullName, targetPropertyName, sourceFullName)
		{ 
		}
	}
}
