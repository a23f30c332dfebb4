namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;
	using System.Xml.Linq;

	using Interfaces;
	using Peldevio.ApplicationFramework.Common.Xaml.Serializer;

	/// <summary>
	/// Provides the conversion operations for XAML documents.
	/// </summary>
	public class XamlConverter : XmlConverter, IXmlModifier
	{
		/// <summary>
		/// The attribute of an ActionMethodInfo element that holds the action's name (its Name property).
		/// </summary>
		public const string PositionKey = "Name";

		/// <summary>
		/// The declaration of the XAML "x" prefix, as an expanded attribute name.
		/// </summary>
		public const string XamlNamespace = "{http://www.w3.org/2000/xmlns/}x";

		/// <summary>
		/// Gets an <see cref="XName" /> for XAML Type.
		/// </summary>
		/// <param name="newType">The type to get the name for.</param>
		public static XName GetFullXamlTypeName(Type newType)
		{
			return GetFullXamlTypeName(newType.Namespace, newType.Assembly.GetName().Name, newType.Name);
		}

		/// <summary>
		/// Builds the XAML CLR namespace form "clr-namespace:{ns};assembly={asm}" plus the local
		/// type name, e.g. ("A.B", "Lib", "Foo") gives "{clr-namespace:A.B;assembly=Lib}Foo".
		/// </summary>
		public static XName GetFullXamlTypeName(string namespaceName, string assemblyName, string typeName)
		{
			return XNamespace.Get($"clr-namespace:{namespaceName};assembly={assemblyName}") + typeName;
		}
		protected static XElement ParseElement(string parameterString, XmlNamespaceManager xmlNamespaceManager)
		{
			var parser = new XmlParserContext(null, xmlNamespaceManager, null, XmlSpace.None);
			// Parses a fragment that may use prefixes declared elsewhere; the namespace manager
			// passed in is what resolves them, so an undeclared prefix makes the load fail.
			return XElement.Load(new XmlTextReader(parameterString, XmlNodeType.Element, parser));
		}

		protected IEnumerable<XElement> FindElements(XContainer container, string oldNamespaceName, string
			oldAssemblyName, string
			oldTypeName)
		{
			// Only elements in exactly this CLR namespace and assembly match; the same type name
			// under another prefix is not found.
			var fullOldTypeName = GetFullXamlTypeName(oldNamespaceName, oldAssemblyName, oldTypeName);
			return container.Descendants(fullOldTypeName);
		}

		protected bool ChangeElementType(string oldNamespaceName, string oldAssemblyName, string oldTypeName, Type
			newType, XDocument document)
		{
			var fullOldTypeName = GetFullXamlTypeName(oldNamespaceName, oldAssemblyName, oldTypeName);
			return ChangeElementType(fullOldTypeName, newType, document);
		}

		protected void CreateAttributeIfItNotExistsAndSetValue(XElement element, string attributeName, object value)
		{
			if (element.Attribute(attributeName) == null)
			{
				element.SetAttributeValue(attributeName, value);
			}
		}

		protected bool ChangeElementType(XName oldElementFullName, Type newType, XDocument document)
		{
			// Materialized before renaming, because changing element names while enumerating
			// Descendants would alter the sequence being walked.
			var allElements = document.Descendants(oldElementFullName).ToList();
			return ChangeElement(allElements, newType, document);
		}

		/// <summary>
		/// Returns false only when there are no elements to change; any match adds the namespace
		/// declaration and reports true.
		/// </summary>
		private bool ChangeElement(IList<XElement> allElements, Type newType, XDocument document)
		{
			if (allElements.Count == 0)
			{
				return false; // Nothing additional changed.
			}

			string prefix;
			string xamlNamespace;
			// The namespace is declared once, before any rename, so every renamed element resolves
			// to a declared prefix.
			AddNamespace(document, newType, out xamlNamespace, out prefix);

			foreach (var element in allElements)
			{
				// Generally, we want to run the following on every property element
				// that is encountered.  However, we need to ignore instances of the
				// type itself (as children).
				XName elementName = XName.Get(element.Name.LocalName, element.Name.NamespaceName);
				// Copied to a list because renaming property children modifies the child
				// collection being iterated.
				var potentialProperties = element.Elements().ToList();
				foreach (var potentialProperty in potentialProperties)
				{
					var childElementName = potentialProperty.Name.LocalName;
					// Property elements are named "Owner.Property"; a child like "Button.Content"
					// under "Button" gives the property name "Content", while a plain child
					// "Button" does not match.
					var childNamePrefix = string.Concat(elementName.LocalName, ".");
					if (childElementName.StartsWith(childNamePrefix))
					{
						// Takes the rest of the name after the prefix, e.g. "Button.Content" with
						// prefix "Button." (length 7) gives "Content".
						var propertyName = childElementName.Substring(childNamePrefix.Length, childElementName.Length - childNamePrefix.Length);
						RenameTypeForPropertyElement(element, elementName, xamlNamespace, newType,
							propertyName);
					}
				}

				RenameElement(element, xamlNamespace, newType.Name);
			}
			return true;
		}

		protected void AddNamespace(XDocument document, Type type, out string xamlNamespace, out string prefix)
		{
			var namespaceManager = new LinqXamlNamespaceManager(document);
			// A true result means the manager found an existing declaration, so no xmlns attribute
			// is added.
			if (namespaceManager.GenerateNamespace(type, out xamlNamespace, out prefix))
			{
				return;
			}

			document.Root.Add(new XAttribute(XNamespace.Xmlns + prefix, xamlNamespace));
		}

		protected XNamespace CreateNamespace(XDocument document, string clrNameSpace, string assemblyName, string
			shortNameSuggestion)
		{
			// The namespace identity depends on both CLR namespace and assembly; the prefix only
			// names it.
			var ns = (XNamespace)("clr-namespace:" + clrNameSpace + ";assembly=" + assemblyName);
			XAttribute shortNamePart = null;
			int i = 0;
			while (true)
			{
				// The first iteration tries the name as defined, later iterations append a number.
				string suffix = i > 0 ? i.ToString() : string.Empty;
				// The suffix is appended to the already-changed text, so tries go "x", "x1",
				// "x12", "x123" rather than "x", "x1", "x2".
				shortNameSuggestion += suffix;

				shortNamePart = document.Root.Attribute((XNamespace.Xmlns + shortNameSuggestion));

				// If we got here with no shortNamePart, the prefix is free.
				if (shortNamePart == null)
				{
					break;
				}

				// The prefix is already declared for this namespace.
				if (((XNamespace)shortNamePart.Value) == ns)
				{
					// Reuses an existing prefix that already maps to the same namespace instead of
					// declaring a duplicate.
					return ns;
				}

				i++;
			}

			// Reached only with a prefix not yet declared on the root, so this never overwrites a
			// different mapping.
			document.Root.SetAttributeValue(XNamespace.Xmlns + shortNameSuggestion, ns);
			return ns;
		}

		public bool ChangeElementTypeAndRemoveUnusedNamespaceDeclaration(string oldNamespaceName, string oldAssemblyName, string oldTypeName, Type newType, XDocument document)
		{
			bool changed = ChangeElementType(oldNamespaceName, oldAssemblyName, oldTypeName, newType, document);
			// Runs after the rename so the old namespace is only removed once no element uses it;
			// the result is true if either step changed anything.
			if (RemoveUnusedNamespaceDeclaration(oldNamespaceName, oldAssemblyName, document))
			{
				changed = true;
			}
			return changed;
		}

		protected void RenameTypeForPropertyElement(XElement element, XName elementName, string newXamlNamespace, Type newType, string propertyName )
		{
			// Must be called before the owner element is renamed away from elementName, or no
			// property element is found.
			var propertyElement = element.Element(string.Format("{0}.{1}", elementName, propertyName));
			if (propertyElement == null)
			{
				return;
			}
			RenameElement(propertyElement, newXamlNamespace, string.Format("{0}.{1}", newType.Name, propertyName));
		}

		protected Boolean RemoveUnusedNamespaceDeclaration(string namespaceName, string assemblyName, XDocument document)
		{
			string xamlNamespace = "";
			string prefix = "";
			if (!(new LinqXamlNamespaceManager(document)).GenerateNamespace(namespaceName, assemblyName, out xamlNamespace,
					out prefix))
			{
				return false;
			}

			// A textual test: any "<prefix" in the serialized document keeps the declaration,
			// including prefixes that merely start with this one.
			var defaultTypePart = string.Format("<{0}", prefix);
			if (document.ToString().Contains(defaultTypePart))
			{
				return false;
			}

			var valueTypePart = string.Format("{0}:", prefix);
			if (document.Descendants().Attributes().Any(a => !a.IsNamespaceDeclaration && a.Value.Contains(valueTypePart)))
			{
				return false;
			}

			var shortNamePart = document.Root.Attribute(XNamespace.Xmlns + prefix);
			if (shortNamePart == null)
			{
				return false;
			}

			shortNamePart.Remove();

			return true;
		}

		protected void RenameElement(XElement element, string newNamespace, string newName)
		{
			XNamespace ns = XNamespace.Get(newNamespace);
			element.Name = ns + newName;
		}

		protected Boolean RenameAttribute(XAttribute attribute, string newNamespace, string newName)
		{
			XNamespace ns = XNamespace.Get(newNamespace);
			var newAttributeName = ns + newName;

			XAttribute replacementAttribute = null;
			XElement element = null;
			if (attribute != null)
			{
				// The value is copied up front; XAttribute names are immutable, so renaming means
				// replacing the attribute.
				replacementAttribute = new XAttribute(newAttributeName, attribute.Value);
				element = attribute.Parent;
			}

			if (element == null)
			{
				return false;
			}

			// Refuses to overwrite an existing attribute; the old one is left in place and false
			// is returned.
			if (element.Attribute(newAttributeName) != null)
			{
				return false; // Destination attribute already exists; can't rename.
			}

			attribute.Remove();
			element.Add(replacementAttribute);

			return true;
		}

		protected bool RemoveProperties( XDocument document, string objectNamespace, string objectAssembly, string objectName, string propertyName)
		{
			var fullOldTypeName = GetFullXamlTypeName(objectNamespace, objectAssembly, objectName);
			// Only attributes are removed; property-element forms of the same property are left as
			// they are.
			List<XElement> allElements = document.Descendants(fullOldTypeName).ToList();
			if (allElements.Count == 0)
			{
				return false;
			}

			bool modified = false;
			foreach (var element in allElements)
			{
				if (RemoveProperty(element, propertyName))
				{
					modified = true;
				}
			}

			return modified;
		}
		protected bool RemoveProperty(XElement obj, string propertyName)
		{
			var propertyToRemove = obj.Attribute(propertyName);
			if (propertyToRemove == null)
			{
				return false;
			}
			propertyToRemove.Remove();
			return true;
		}

		protected bool RenameProperty(XElement obj, string oldPropertyName, string newPropertyName)
		{
			var propertyToRemove = obj.Attribute(oldPropertyName);
			if (propertyToRemove == null)
			{
				return false;
			}
			var valueOfProperty = propertyToRemove.Value;

			// Add throws if newPropertyName already exists on the element, because XML does not
			// allow duplicate attributes.
			obj.Add(new XAttribute(newPropertyName, valueOfProperty));
			propertyToRemove.Remove();
			return true;
		}

		/// <summary>
		/// The XAML namespace the "x" prefix stands for, as the converters declare it.
		/// </summary>
		public const string PrefixedXamlNamespace = XamlNamespaces.X;

		/// <summary>
		/// The attribute holding an action element's system type, and the value that marks an action.
		/// </summary>
		public const string SystemTypeAttribute = nameof(SystemTypeAttribute);
		public const string Action = nameof(Action);

		/// <summary>
		/// A designer file's serialized objects (the Object elements the converters read), and the
		/// attributes holding a designer object's identifier and name.
		/// </summary>
		protected const string DesignerObject = Conversion.XmlConverterManager.ObjectNodeName;
		protected const string DesignerId = nameof(DesignerId);
		protected const string DesignerName = nameof(DesignerName);

		/// <summary>
		/// The prefix of the screen type's namespace declaration.
		/// </summary>
		protected const string NamespacePrefix = nameof(NamespacePrefix);

		/// <summary>
		/// The screen's type, as the alarm viewer converter names it.
		/// </summary>
		protected const string ScreenTypeName = "Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen";
	}
}
