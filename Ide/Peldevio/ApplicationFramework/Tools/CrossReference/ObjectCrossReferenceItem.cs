using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
	/// <summary>
	/// Cross reference for fundamental reference relationshipd in Peldevio
	/// </summary>
	[XmlTypeAttribute("ObjectItem")]
	public class ObjectCrossReferenceItem : CrossReferenceItem, IObjectCrossReferenceItem
	{
		private string _targetType;

		/// <summary>
		/// Serialization ctor
		/// <see cref="Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem" />
		/// </summary>
		public ObjectCrossReferenceItem()
		{}
		  
		/// <summary>
		/// Constructor
		/// <see cref="Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem" />
		/// </summary>
		public ObjectCrossReferenceItem(string targetFullName, string targetType)
			: base(targetFullName, string.Empty, string.Empty)
		{
			TargetType = targetType;
		}

		/// <summary>
		/// Gets or sets the TargetType<see cref="IObjectCrossReferenceItem"/> .
		/// </summary>
		/// <value>The specified TargetType<see cref="IObjectCrossReferenceItem"/></value>
		[XmlAttribute(AttributeName="TargetType")]
		public virtual string TargetType
		{
			get { return _targetType; }
			set { _targetType = value; }
		}

		#region Overrides of Object

		public override String ToString()
		{
			return String.Format("object: full name='{0}', type='{1}'.", TargetFullName, TargetType);
		}

		#endregion

		#region IObjectCrossReferenceItem

		/// <summary>
		/// Unlike the other explicit members, this one allows the target type to be set through the
		/// interface.
		/// </summary>
		string IObjectCrossReferenceItem.TargetType
		{
			get { return TargetType; }
			set { TargetType = value; }
		}

		#endregion
	}
}
