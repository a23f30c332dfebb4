using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Core.Utilities.Assertion;

namespace Core.Api.CrossReference.Storage
{
	/// <summary>
	/// defines extra types for serialization/deserialization for XML.
	/// </summary>
	public class XmlStorageMapping
	{
		/// <summary>
		/// The shared element name for mappings that do not bind a type to their own element.
		/// </summary>
		internal const String ExternalItemConst = "ExternalItem";

		/// <summary>
		/// Gets the element name.
		/// </summary>
		/// <value>The element name.</value>
		public String ElementName { get; private set; }

		/// <summary>
		/// Gets the type of the target.
		/// </summary>
		/// <value>The type of the target.</value>
		[SuppressMessage("Microsoft.Design", "CA1057:StringUriOverloadsCallSystemUriOverloads")]
		public Type TargetType { get; private set; }

		/// <summary>
		/// Determines if the type should be associated to its element name or should the type be deterimend by reflection on the fields.
		/// </summary>
		/// <value>If <see langword="true"/> then the type is determied by its corresponding element name. Otherwise the <see cref="ExternalItemConst">default</see> element name is used for all types.</value>
		public Boolean AssociateTypeToElementName { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlStorageMapping" /> class.
		/// </summary>
		/// <param name="type">The type.</param>
		[SuppressMessage("Microsoft.Design", "CA1057:StringUriOverloadsCallSystemUriOverloads")]
		public XmlStorageMapping(Type type)
			: this(ExternalItemConst, type, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlStorageMapping" /> class.
		/// </summary>
		/// <param name="elementName">The element name.</param>
		/// <param name="targetType">Type of the target.</param>
		[SuppressMessage("Microsoft.Design", "CA1057:StringUriOverloadsCallSystemUriOverloads")]
		public XmlStorageMapping(String elementName, Type targetType)
			: this(elementName, targetType, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlStorageMapping" /> class.
		/// </summary>
		/// <param name="elementName">The element name.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="associateTypeToElementName">Determines if the type should be associated to its element name or should the type be deterimend by reflection on the fields.</param>
		[SuppressMessage("Microsoft.Design", "CA1057:StringUriOverloadsCallSystemUriOverloads")]
		private XmlStorageMapping(String elementName, Type targetType, Boolean associateTypeToElementName)
		{
			// Both values feed Equals and GetHashCode and become serializer attributes, so null is
			// rejected.
			Assert.IsNotNull(elementName, "The value cannot be null");
			Assert.IsNotNull(targetType, "The value cannot be null");
			ElementName = elementName;
			TargetType = targetType;
			AssociateTypeToElementName = associateTypeToElementName;
		}

		/// <summary>
		/// Determines whether the specified <see cref="Object" /> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="Object"/> to compare with this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="Object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override Boolean Equals(Object obj)
		{
			var objInstance = obj as XmlStorageMapping;
			if (objInstance == null)
			{
				return false;
			}

			// Two mappings are equal only when the element name, the target type and the binding
			// flag all match; this drives Distinct and the serializer cache key.
			return (objInstance.ElementName == ElementName) && (CompensateNullType(objInstance.TargetType) == CompensateNullType(TargetType)) &&
				   (objInstance.AssociateTypeToElementName == AssociateTypeToElementName);
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			// Uses the same three fields as Equals, so equal mappings hash alike.
			return ElementName.GetHashCode() ^ CompensateNullType(TargetType).GetHashCode() ^ AssociateTypeToElementName.GetHashCode();
		}

		private static Type CompensateNullType(Type type)
		{
			// A null type is replaced by nil so that comparing and hashing never dereference null.
			return type ?? typeof(nil);
		}

		private sealed class nil
		{
			static nil()
			{
				// The private nested type guarantees no other code can use nil as a real target
				// type.
				Assert.IsTrue(typeof(nil).IsNestedPrivate, "The condition cannot be false");
			}

			private nil()
			{
			}

			public override bool Equals(object obj)
			{
				return obj is nil;
			}

			public override int GetHashCode()
			{
				// All nil instances are equal, so they share one hash.
				return 0;
			}
		}
	}
}
