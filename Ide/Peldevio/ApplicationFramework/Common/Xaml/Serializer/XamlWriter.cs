/*
 * Turns a WPF object graph into XAML text by building an XmlDocument node by node and returning
 * its markup. Save resets the shared static document, namespace manager and per-call descriptor
 * cache, then SerializeObject walks the graph. ProcessProperties writes simple values and bindings
 * as attributes and collects composite values, which SerializeProperty writes as property
 * elements, arrays, lists, dictionaries or nested objects by recursing back into SerializeObject.
 * ProcessBindings picks an attribute or element form for each binding from its source type and
 * kind, and dependency property values equal to a style setter or DefaultValueAttribute default
 * are left out. After the walk SaveQualifiedNamespaces declares the manager's prefixes on the
 * root, so every private helper depends on Save having prepared the static state first.
 */
namespace Peldevio.ApplicationFramework.Common.Xaml.Serializer
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Markup.Primitives;
    using System.Xml;
    using log4net;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Data;
    using Peldevio.ApplicationFramework.Common.Graphics.Controls;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using IDesignerResourceItem = ApplicationFramework.Interfaces.IDesignerResourceItem;
    using IResourceItem = ApplicationFramework.Interfaces.IResourceItem;

    #endregion


    /// <summary>Provides facility to create XAML markup from the specified input source.</summary>
    public static class XamlWriter
    {
        #region Fields

        /// <summary>
        /// Logger used when a property value cannot be read, either through a
        /// NullReferenceException or a FileNotFoundException while building its string form.
        /// </summary>
        private static readonly ILog log;
        /// <summary>
        /// Cache from a type to the name in its ContentPropertyAttribute. Only types that carry the
        /// attribute are stored, and the cache lives across Save calls for the life of the process.
        /// </summary>
        private static readonly Dictionary<Type, string> types;
        /// <summary>
        /// Cache, per UserControl type, of the Resources of a freshly constructed instance, used to
        /// leave out resources the control already defines itself. A type whose instance is not a
        /// UserControl caches null; entries are never removed.
        /// </summary>
        private static readonly Dictionary<Type, ResourceDictionary> resourceDictionaries;
        /// <summary>
        /// Document under construction. Each Save replaces it, and every helper that creates
        /// elements or attributes writes into whatever instance this field holds at that moment.
        /// </summary>
        private static XmlDocument xmlDocument;
        /// <summary>
        /// Prefix-to-namespace map for the current document. It is replaced per Save, used to
        /// qualify non-WPF type names during the walk, and read at the end to write the xmlns
        /// declarations.
        /// </summary>
        private static DomXamlNamespaceManager namespaceManager;
        /// <summary>
        /// Per-Save cache of TypeDescriptor property collections keyed by instance. It is created
        /// just before the walk and set to null afterwards, so GetDependencyProperty and its
        /// callers must only run inside Save.
        /// </summary>
        private static Dictionary<object, PropertyDescriptorCollection> elementParentTemplateProperties;
        /// <summary>
        /// Backing field for ReflectionService; null until the first successful lookup.
        /// </summary>
        private static IReflectionOnlyService reflectionService;

        #endregion


        #region Constructors

        /// <summary>Initializes the static <see cref="XamlWriter"/> class.</summary>
        static XamlWriter()
        {
            log = LogManager.GetLogger(typeof (XamlWriter));
            types = new Dictionary<Type, string>();
            resourceDictionaries = new Dictionary<Type, ResourceDictionary>();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Resolves the reflection-only service from the service container on first access and
        /// keeps it. A null result is not stored, so the lookup repeats on the next access until it
        /// succeeds.
        /// </summary>
        private static IReflectionOnlyService ReflectionService
        {
            get
            {
                if (reflectionService == null)
                    reflectionService = Core.Api.Service.ServiceContainerCF.GetService<IReflectionOnlyService>();

                return reflectionService;
            }
        }

        /// <summary>Converts the designated source object to its equivalent XAML representation using XAML backend.</summary>
        /// <param name="sourceObject">
        /// Source object that can be converted to its XAML representation.
        /// </param>
        /// <param name="additionalTypes">
        /// Additional types that should be processed. This should be used for non-WPF objects that need to be
        /// serialized.
        /// </param>
        /// <returns>Serialized XAML markup.</returns>
        public static string Save(object sourceObject, Type[] additionalTypes = null)
        {
            // A new document for each call, so nodes from an earlier Save never appear in this
            // one; all helpers write into this static field.
            xmlDocument = new XmlDocument();
            xmlDocument.AddPeldevioProcessingInstructionTarget();

            // The empty prefix maps to the CLR WPF namespace constant so that WPF element names
            // need no prefix, while the XAML prefix maps to the XAML language namespace.
            namespaceManager = new DomXamlNamespaceManager(xmlDocument);
            namespaceManager.AddNamespace(string.Empty, Constants.XamlNamespaceForClrWpf);
            namespaceManager.AddNamespace(Constants.XamlNamespacePrefix, Constants.XamlNamespace);

            // Each additional type has its generated CLR namespace and prefix registered up front,
            // so these prefixes are known to the manager before any element is created and are
            // declared on the root later.
            if (additionalTypes != null)
            {
                foreach (var additionalType in additionalTypes)
                {
                    string clrNamespace;
                    string prefix;
                    namespaceManager.GenerateNamespace(additionalType, out clrNamespace, out prefix);
                    namespaceManager.AddNamespace(prefix, clrNamespace);
                }
            }

            // sourceObject.GetType() runs here, so a null source throws NullReferenceException
            // before anything is serialized.
            using (var stopwatch = new Stopwatch(string.Format(TextsIde.StopwatchWritingXAML, sourceObject.GetType().Name)))
            {
                // The descriptor cache must exist before the walk because GetDependencyProperty
                // reads it. Clearing and dropping it afterwards releases the references to the
                // instances of this graph.
                elementParentTemplateProperties = new Dictionary<object, PropertyDescriptorCollection>();
                SerializeObject(sourceObject);

                // Namespace declarations can only be written once the walk has produced a document
                // element, so this step must follow SerializeObject.
                SaveQualifiedNamespaces();
                elementParentTemplateProperties.Clear();
                elementParentTemplateProperties = null;
            }

            // InnerXml covers the whole document: the root element plus any node the
            // processing-instruction extension call placed before it.
            return xmlDocument.InnerXml;
        }

        /// <summary>
        /// Entry for the root object: no key and no parent, so the resulting element becomes the
        /// document element.
        /// </summary>
        private static void SerializeObject(object sourceObject)
        {
            SerializeObject(null, sourceObject, null, false);
        }

        /// <summary>
        /// Serializes a value under a parent element without an x:Key.
        /// </summary>
        private static void SerializeObject(object sourceObject, XmlElement xmlElement, bool isContent)
        {
            SerializeObject(null, sourceObject, xmlElement, isContent);
        }

        /// <summary>
        /// Core recursive step. A non-null member becomes the element's key, which is how
        /// dictionary entries pass their keys. With isContent false a string is written as a text
        /// node under xmlElement; with isContent true a string is treated like any other object and
        /// gets its own element.
        /// </summary>
        private static void SerializeObject(object member, object sourceObject, XmlElement xmlElement, bool isContent)
        {
            if (!isContent)
            {
                var inner = sourceObject as string;
                if (inner != null)
                {
                    var xmlText = xmlDocument.CreateTextNode(inner);
                    xmlElement.AppendChild(xmlText);
                    return;
                }
            }

            // MarkupWriter gives the WPF serializer's view of the object: its type and the
            // properties XAML would write for it.
            var markupObject = MarkupWriter.GetMarkupObjectFor(sourceObject);
            var objectType = markupObject.ObjectType;

            var elementToAppend = GetXmlElementForObject(markupObject, objectType);
            // A null parent means the root call, so the element is attached to the document
            // itself; an XmlDocument accepts only one element child.
            if (xmlElement == null)
            {
                xmlDocument.AppendChild(elementToAppend);
            }
            else
            {
                xmlElement.AppendChild(elementToAppend);
            }

            // Adds the key attribute from member, when there is one, before any property is
            // processed.
            SerializeProcessingInstruction(member, elementToAppend);
            // ProcessProperties writes attributes straight onto elementToAppend and fills this
            // list with composite properties that need child elements. It also returns any inner
            // text and the remembered content property.
            var contentProperties = new List<MarkupProperty>();
            var innerContentProperty = ProcessProperties(contentProperties, markupObject, objectType, elementToAppend);

            foreach (var property in contentProperties)
            {
                // Properties whose type is, or derives from, the Windows Forms ControlCollection
                // are not written.
                if (IsPropertyAProperyDescriptor(property))
                {
                    continue;
                }

                // Generic-typed properties, such as one declared as List<T>, are never written as
                // child elements here.
                if (IsGenericType(property))
                {
                    continue;
                }

                // Content properties go directly under the object's element without a
                // Type.Property wrapper.
                if (property.IsContent)
                {
                    SerializeProperty(elementToAppend, markupObject, property);
                }
                else
                {
                    // Built for every non-content property, for example an element named
                    // Grid.ColumnDefinitions for a Grid. The two special cases below never append
                    // it.
                    var collectionRoot = GetCollectionPropertyRoot(markupObject, property);
                    // A ResourceDictionary property named Children is serialized into a copy of
                    // the property element. That copy is placed ahead of all other children, and
                    // dropped if it ends up empty.
                    if (property.Name == "Children" && property.PropertyType == typeof(ResourceDictionary))
                    {
                        SerializeChildrenCollectionProperty(collectionRoot, markupObject, property, elementToAppend);
                        continue;
                    }

                    // A Style-typed property named ResourceDictionaries becomes a
                    // StyleMarkupExtension attribute instead of a child element.
                    if (property.Name == "ResourceDictionaries" && property.PropertyType == typeof(Style))
                    {
                        SerializeStyleProperty(markupObject, property, elementToAppend);
                        continue;
                    }

                    elementToAppend.AppendChild(collectionRoot);
                    SerializeProperty(collectionRoot, markupObject, property);
                }
            }

            // A value-as-string property found by ProcessProperties wins over the remembered
            // content property. Assigning InnerText replaces every child node already appended to
            // the element with one text node.
            if (!string.IsNullOrEmpty(innerContentProperty.Item1))
            {
                elementToAppend.InnerText = innerContentProperty.Item1;
            }
            else if (IsProeprtyValueSetter(markupObject, innerContentProperty.Item2))
            {
                // Otherwise the remembered content property is serialized into the element itself,
                // as long as IsProeprtyValueSetter accepts it. A non-composite one ends up as an
                // attribute.
                SerializeProperty(elementToAppend, markupObject, innerContentProperty.Item2);
            }
        }

        /// <summary>
        /// Chooses the element for an object: normally one named after its type in the right
        /// namespace, with an empty string as the one exception.
        /// </summary>
        private static XmlElement GetXmlElementForObject(MarkupObject markupObject, Type objectType)
        {
            var instance = markupObject.Instance as string;
            // An empty string instance becomes a Static element in the presentation namespace. Its
            // member attribute joins the namespace prefix of System.String, a colon and the
            // instance text, instead of producing an empty String element.
            if (instance != null && instance == string.Empty)
            {
                var prefix = GetNamespacePrefix(typeof(string));
                var xmlElement = xmlDocument.CreateElement(Constants.PrefixForWpfPresetationNamespace, "Static", Constants.PresetationNamespaceForWpfPresetationNamespace);
                xmlElement.SetAttribute(XamlWriterConstants.MemberAttributeName, prefix + ":" + instance);
                return xmlElement;
            }

            return CreateXmlElement(objectType);
        }

        /// <summary>
        /// Retrives the actual inner text and the actual property used in XAML markup serialization that
        /// represents the inner text.
        /// </summary>
        /// <param name="collectionOfContentProperties">The collection of content properties.</param>
        /// <param name="markupObject">The markup object.</param>
        /// <param name="objectType">The type of the serialized object.</param>
        /// <param name="xmlElement">The xml element.</param>
        /// <returns>The inner text and the property that holds it.</returns>
        private static Tuple<string, MarkupProperty> ProcessProperties(List<MarkupProperty> collectionOfContentProperties, MarkupObject markupObject, Type objectType, XmlElement xmlElement)
        {
            // Stays empty unless a property reports IsValueAsString; if several do, the last one
            // read wins.
            string innerContentValue = string.Empty;
            MarkupProperty innerContentProperty = null;

            // Content property name from ContentPropertyAttribute, or empty when the type has
            // none. IsContentOrSkippedProperty uses it to spot the declared content property.
            var contentPropertyName = GetContentPropertyName(markupObject.ObjectType);

            // The order of checks decides each property's fate: dropped, written as a binding,
            // skipped as a template, remembered as content, left out as default, then written as
            // an attribute or queued as a child element.
            foreach (var property in markupObject.Properties)
            {
                // Read-only scalar properties cannot be set from XAML, so they are dropped.
                // Read-only lists and dictionaries pass because their items can still be added.
                if (IsReadOnlyNonCollectionProperty(property))
                {
                    continue;
                }

                // Finds a direct binding on the dependency property, or one reached through the
                // parent container's multi binding.
                var bindingExpressionOnElement = GetBindingExpressionOnElement(markupObject, property);

                if (bindingExpressionOnElement != null)
                {
                    // Bound properties of Canvas-derived objects are not written as bindings. They
                    // fall through and are handled like unbound values.
                    if (!typeof(Canvas).IsAssignableFrom(objectType))
                    {
                        ProcessBindings(xmlElement, markupObject, property, bindingExpressionOnElement);
                        continue;
                    }
                }

                // DataTemplate-typed properties are never written by this method.
                if (property.PropertyType == typeof(DataTemplate))
                {
                    continue;
                }

                // Content and skipped properties are only recorded here. SerializeObject deals
                // with the remembered one after the child elements.
                if (IsContentOrSkippedProperty(property, contentPropertyName, ref innerContentProperty))
                {
                    continue;
                }

                // Only dependency properties are compared with their default, and equal values are
                // left out. For example, a Width set to 100 by the element's style and still 100
                // is not written.
                if (IsDesignerItem(property) && IsPropertyValueDefault(markupObject, property))
                {
                    continue;
                }

                // A value whose read throws NullReferenceException comes back as null.
                var value = GetPropertyValue(property);

                if (property.IsValueAsString)
                {
                    innerContentValue = value as string;
                }
                else if (!property.IsComposite)
                {
                    // Non-composite values become attributes whose text comes from
                    // GetPropertyValueString.
                    var attribute = GetValueAsStringAttribute(markupObject, property);
                    xmlElement.Attributes.Append(attribute);
                }
                else if (value is NullExtension)
                {
                    // A NullExtension value is written as an attribute holding the
                    // XamlNamespaceAttributeName constant as its text.
                    var valueAttribute = GetValueAttribute(markupObject, property, XamlWriterConstants.XamlNamespaceAttributeName);
                    xmlElement.Attributes.Append(valueAttribute);
                }
                else if (value is TemplateBindingExtension)
                {
                    // A TemplateBindingExtension is written as an attribute whose value wraps the
                    // bound property's name in fixed text.
                    var templateBindingValueAttribute = GetValueAttribute(markupObject, property, ".:TemplateBinding~" + ((TemplateBindingExtension)value).Property.Name + ")");
                    xmlElement.Attributes.Append(templateBindingValueAttribute);
                }
                else if (markupObject.Instance is Style && property.Name == "TargetType")
                {
                    // A Style's TargetType is written by HandleTargetTypeProperty as a type
                    // extension string instead of a child element.
                    HandleTargetTypeProperty(property, xmlElement);
                }
                else
                {
                    // Any other composite value is queued for SerializeObject to write as a child
                    // element.
                    collectionOfContentProperties.Add(property);
                }
            }

            // Item1 is the inner text or empty. Item2 is the last property
            // IsContentOrSkippedProperty accepted, or null.
            return new Tuple<string, MarkupProperty>(innerContentValue, innerContentProperty);
        }

        /// <summary>
        /// True for every property backed by a DependencyProperty; only these are checked against
        /// their defaults in ProcessProperties.
        /// </summary>
        private static bool IsDesignerItem(MarkupProperty proeprty)
        {
            return proeprty.DependencyProperty != null;
        }

        /// <summary>
        /// Checks whether the property is the content of the object or a property that is not written as an attribute,
        /// and remembers it as the inner content property in that case.
        /// </summary>
        private static bool IsContentOrSkippedProperty(MarkupProperty markupProperty, string contentPropertyName, ref MarkupProperty innerContentProperty)
        {
            // Properties MarkupWriter flags as content always qualify.
            var result = markupProperty.IsContent;
            if (!result)
            {
                var propertyDescriptor = markupProperty.PropertyDescriptor;
                // A template's content property and any property named OldBehaviors are kept out
                // of the attributes. They are also remembered as the inner content property.
                if ((propertyDescriptor != null
                     && typeof(FrameworkTemplate).IsAssignableFrom(propertyDescriptor.ComponentType)
                     && markupProperty.Name == XamlWriterConstants.TemplateContentPropertyName)
                    || markupProperty.Name == "OldBehaviors")
                {
                    result = true;
                }

                // The type's declared content property is taken only while nothing has been
                // remembered yet, so the first match wins. A property flagged IsContent later
                // still overwrites it.
                if (!string.IsNullOrEmpty(contentPropertyName) && innerContentProperty == null
                    && propertyDescriptor != null && propertyDescriptor.Name == contentPropertyName)
                {
                    // Composite values qualify only when the property is read-only or not an
                    // IList. A writable IList content property returns false and is later queued
                    // as a child element.
                    if (markupProperty.IsComposite)
                    {
                        if (propertyDescriptor.IsReadOnly || !typeof(IList).IsAssignableFrom(propertyDescriptor.PropertyType))
                        {
                            result = true;
                        }
                    }
                    else if (markupProperty.Value != null
                             && !(markupProperty.Value is MarkupExtension)
                             && markupProperty.PropertyType.IsAssignableFrom(typeof(string)))
                    {
                        // Scalars qualify when non-null, not a markup extension, and of a property
                        // type that accepts a string. For example, with ContentProperty("Text")
                        // and Text = "Hi", Text is remembered here; SerializeObject then passes it
                        // to SerializeProperty, which writes Text="Hi" as an attribute since it is
                        // not composite.
                        result = true;
                    }
                }
            }

            if (result)
            {
                // Every accepted property overwrites the ref argument, so the caller keeps the
                // last one accepted.
                innerContentProperty = markupProperty;
            }

            return result;
        }

        /// <summary>
        /// True only for read-only properties that have a descriptor and are not lists or
        /// dictionaries. Descriptor-less properties, such as some attached ones, always return
        /// false.
        /// </summary>
        private static bool IsReadOnlyNonCollectionProperty(MarkupProperty property)
        {
            if (typeof(IList).IsAssignableFrom(property.PropertyType) || typeof(IDictionary).IsAssignableFrom(property.PropertyType))
            {
                return false;
            }

            if (property.PropertyDescriptor == null)
            {
                return false;
            }

            return property.PropertyDescriptor.IsReadOnly;
        }

        /// <summary>
        /// True for any generic property type, constructed or open.
        /// </summary>
        private static bool IsGenericType(MarkupProperty property)
        {
            return property.PropertyType.IsGenericType ? true : false;
        }

        /// <summary>
        /// Decides whether the remembered content property is written. It must be non-null and
        /// non-generic, and the owning object must not be a UserControl.
        /// </summary>
        private static bool IsProeprtyValueSetter(MarkupObject markupObject, MarkupProperty markupProperty)
        {
            if (markupProperty == null)
            {
                return false;
            }

            if (IsGenericType(markupProperty))
            {
                return false;
            }

            if (typeof(UserControl).IsAssignableFrom(markupObject.ObjectType))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when the property type is, or derives from, the Windows Forms
        /// Control.ControlCollection.
        /// </summary>
        private static bool IsPropertyAProperyDescriptor(MarkupProperty proeprty)
        {
            return typeof(global::System.Windows.Forms.Control.ControlCollection).IsAssignableFrom(proeprty.PropertyType);
        }

        /// <summary>
        /// Examines XAML serializer mechanism to see whether a property has a specific value or a default (and unspecified) value.
        /// </summary>
        /// <param name="markupObject">The markup object.</param>
        /// <param name="markupProperty">The markup property.</param>
        /// <returns>
        ///   <c>true</c> if the property has the same value with default value otherwise <c>false</c>.
        /// </returns>
        private static bool IsPropertyValueDefault(MarkupObject markupObject, MarkupProperty markupProperty)
        {
            // The current value is read before the default is looked up, and a failed read yields
            // null.
            var propertyValue = GetPropertyValue(markupProperty);
            object defaultValue;
            // Without a default from a style or an attribute, the value is always treated as
            // explicitly set.
            if (!GetDefaultValue(markupObject, markupProperty, out defaultValue))
            {
                return false;
            }

            // For a null default, both a NullExtension value and an actual null count as default.
            if (defaultValue == null)
            {
                var nullExtension = propertyValue as NullExtension;
                if (nullExtension != null)
                {
                    return true;
                }

                return propertyValue == defaultValue;
            }

            // String defaults are compared as strings for string properties and converted through
            // the property type's TypeConverter otherwise. For example, a double with
            // DefaultValue("0") converts to 0.0, so a current 0.0 is default. Exceptions thrown by
            // ConvertFromString are not caught here.
            if (defaultValue is string)
            {
                if (markupProperty.PropertyType == typeof(string))
                    return defaultValue.Equals(propertyValue);
                var convertedDefaultValue = GetConvertedDefaultValue(markupProperty, propertyValue, (string)defaultValue);
                if (convertedDefaultValue != null)
                    return convertedDefaultValue.Equals(propertyValue);
            }

            // Also reached when no conversion was possible; the default string is then compared to
            // the value with Equals.
            return defaultValue.Equals(propertyValue);
        }

        /// <summary>
        /// Gets the default value of a MarkupProperty.
        /// </summary>
        /// <param name="markupObject">The markup object.</param>
        /// <param name="markupProperty">The markup property.</param>
        /// <param name="value">The default value.</param>
        /// <returns>
        ///   <c>true</c> if default value if found; otherwise <c>false</c>.
        /// </returns>
        private static bool GetDefaultValue(MarkupObject markupObject, MarkupProperty markupProperty, out object value)
        {
            // Style setters take precedence over DefaultValueAttribute, so a value matching the
            // element's style is treated as default.
            value = null;
            if (!GetStyleValue(markupObject, markupProperty, out value))
            {
                return GetDefaultValueAttribute(markupProperty, out value);
            }

            return true;
        }

        /// <summary>
        /// Gets a style value.
        /// </summary>
        /// <param name="markupObject">The markup object to processes.</param>
        /// <param name="markupProperty">The markup to processes.</param>
        /// <param name="value">The style value.</param>
        /// <returns>
        ///   <c>true</c> if a setter for the property is found in the style chain; otherwise <c>false</c>.
        /// </returns>
        private static bool GetStyleValue(MarkupObject markupObject, MarkupProperty markupProperty, out object value)
        {
            // Only FrameworkElements have a Style; any other instance returns false.
            var element = markupObject.Instance as FrameworkElement;
            value = null;
            if (element == null)
            {
                return false;
            }

            var style = element.Style;
            // Walks from the element's own style through BasedOn, and the nearest style with a
            // matching setter wins. For example, with style B based on A and both setting Width,
            // B's value is returned.
            while (style != null)
            {
                // Only Setter entries count, so other SetterBase kinds such as EventSetter are
                // ignored. Properties are matched by DependencyProperty reference.
                var setter = style.Setters.OfType<Setter>().FirstOrDefault(item => item.Property == markupProperty.DependencyProperty);
                if (setter != null)
                {
                    value = setter.Value;
                    return true;
                }

                style = style.BasedOn;
            }

            return false;
        }

        /// <summary>
        /// Gets a default value from DefaultValueAttribute associated with a MarkupProperty class.
        /// </summary>
        /// <param name="markupProperty">The markup property.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if DefaultValueAttribute exists and it is not null; otherwise <c>false</c>.
        /// </returns>
        private static bool GetDefaultValueAttribute(MarkupProperty markupProperty, out object value)
        {
            value = null;
            var defaultValues = markupProperty.Attributes.OfType<DefaultValueAttribute>();

            // Takes the first DefaultValueAttribute and returns true whenever one exists, even
            // when its Value is null. IsPropertyValueDefault then takes its null branch.
            var defaultValueAttribute = defaultValues.FirstOrDefault();
            if (defaultValueAttribute != null)
            {
                value = defaultValueAttribute.Value;
                return true;
            }

            return false;
        }

        // Takes a string value and converts it to a specific .NET object via its associated TypeConverter
        private static object GetConvertedDefaultValue(MarkupProperty markupProperty, object markupValue, string defaultValue)
        {
            // Returns null when no converter is found or the converter cannot read strings. The
            // caller then falls back to a plain Equals.
            var typeConverter = TypeDescriptor.GetConverter(markupProperty.PropertyType);
            if (typeConverter == null)
            {
                return null;
            }

            if (!typeConverter.CanConvertFrom(typeof(string)))
            {
                return null;
            }

            return typeConverter.ConvertFromString(defaultValue);
        }

        private static void HandleTargetTypeProperty(MarkupProperty markupProperty, XmlElement xmlElement)
        {
            // Reads the property's value as a Style; when it is not one, nothing is written.
            var style = GetPropertyValue(markupProperty) as Style;
            if (style == null)
            {
                return;
            }

            string markupExtensionValue;
            // WPF types appear unprefixed inside the type extension and other types carry their
            // namespace prefix. For Button the value is OpeningBracket, TypeExtensionName, a
            // space, Button and ClosingBracket.
            if (IsWPFDefaultNamespace(style.TargetType))
            {
                markupExtensionValue = string.Format(CultureInfo.InvariantCulture, "{1}{2} {0}{3}", style.TargetType.Name, XamlWriterConstants.OpeningBracket, XamlWriterConstants.TypeExtensionName, XamlWriterConstants.ClosingBracket);
            }
            else
            {
                var namespacePrefix = GetNamespacePrefix(style.TargetType);
                markupExtensionValue = string.Format(CultureInfo.InvariantCulture, "{1}{2} {0}:{3}{4}", namespacePrefix, XamlWriterConstants.OpeningBracket, XamlWriterConstants.TypeExtensionName, style.TargetType.Name, XamlWriterConstants.ClosingBracket);
            }

            xmlElement.SetAttribute(markupProperty.Name, markupExtensionValue);
        }

        private static void ProcessBindings(XmlElement collectionElementToAppend, MarkupObject markupObject, MarkupProperty markupProperty, Binding binding)
        {
            // Tests run in this order: data item proxy source, structured tag proxy source, multi
            // language without text ID, text ID, then a full Binding element. Both proxy sources
            // use CreateWPFTemplateBindingAttribute.
            var dataItemProxyFactory = binding.Source as DataItemProxyFactory;
            if (dataItemProxyFactory != null)
            {
                CreateWPFTemplateBindingAttribute<DataItemProxyFactory>(collectionElementToAppend, markupObject, markupProperty, binding);
                return;
            }

            var staticResource = binding.Source as StructuredTagProxyFactory;
            if (staticResource != null)
            {
                CreateWPFTemplateBindingAttribute<StructuredTagProxyFactory>(collectionElementToAppend, markupObject, markupProperty, binding);
                return;
            }

            // A binding that is both multi language and text ID skips this branch and reaches the
            // text ID branch below.
            if (binding.IsMultiLanguageBinding() && !binding.IsTextIDBinding())
            {
                CreatePeldevioExpressionAttribute(collectionElementToAppend, markupObject, markupProperty, binding);
                return;
            }

            if (binding.IsTextIDBinding())
            {
                CreateTextIdAttribute(collectionElementToAppend, markupProperty, binding);
                return;
            }

            // Any other binding becomes an explicit Binding property element.
            CreateXmlElementProperty(collectionElementToAppend, markupObject, markupProperty, binding);
        }

        private static void CreateTextIdAttribute(XmlElement collectionElementToAppend, MarkupProperty markupProperty, Binding bindingExpressionOnElement)
        {
            var type = typeof(TextIDMarkupExtension);
            var prefix = GetNamespacePrefix(type);

            // Assumes the binding's Source implements ITextIDDesignerResourceItem; otherwise the
            // cast throws InvalidCastException.
            var textIDResourceItem = (ITextIDDesignerResourceItem)bindingExpressionOnElement.Source;
            var textID = textIDResourceItem.TextID;
            // The value reads: opening bracket, prefix:TextIDMarkupExtension, a space, the TextID
            // constant, the equal symbol, the text ID itself and the closing bracket.
            var singlePropertyElement = string.Format(CultureInfo.InvariantCulture, "{1}{0}:{2} {3}{4}{5}", prefix, XamlWriterConstants.OpeningBracket, type.Name, PeldevioPluginConstants.TextID, XamlWriterConstants.EqualSymbol, textID) + XamlWriterConstants.ClosingBracket;
            collectionElementToAppend.SetAttribute(markupProperty.Name, singlePropertyElement);
        }

        private static void CreateXmlElementProperty(XmlElement collectionElementToAppend, MarkupObject markupObject, MarkupProperty markupProperty, Binding binding)
        {
            const string DisplayName = "Binding";
            // Property element, such as Button.Content, that will hold one Binding child.
            var propertyElement = GetCollectionPropertyRoot(markupObject, markupProperty);

            var singlePropertyElment = xmlDocument.CreateElement(DisplayName, Constants.PresetationNamespaceForWpfPresetationNamespace);
            var source = binding.Source;
            // Only the source's type is written, as {prefix:TypeName}; no data from the source
            // instance is written.
            if (source != null)
            {
                var sourceType = source.GetType();
                var sourcePrefix = GetNamespacePrefix(sourceType);
                singlePropertyElment.SetAttribute("Source", string.Format(CultureInfo.InvariantCulture, "{{{0}:{1}}}", sourcePrefix, sourceType.Name));
            }

            var relativeSource = binding.RelativeSource;
            // Written as {RelativeSource Mode, prefix:AncestorTypeName}, using the ancestor type's
            // prefix from the namespace manager.
            if (relativeSource != null)
            {
                var prefix = GetNamespacePrefix(relativeSource.AncestorType);
                singlePropertyElment.SetAttribute("RelativeSource", string.Format(CultureInfo.InvariantCulture, "{{RelativeSource {0}, {1}:{2}}}", relativeSource.Mode, prefix, relativeSource.AncestorType.Name));
            }

            if (!string.IsNullOrEmpty(binding.ElementName))
            {
                singlePropertyElment.SetAttribute("ElementName", binding.ElementName);
            }

            if (binding.Path != null)
            {
                if (!string.IsNullOrEmpty(binding.Path.Path))
                {
                    singlePropertyElment.SetAttribute("Path", binding.Path.Path);
                }
            }

            // The converter is referenced through utility:TypeConverterExtension with the key from
            // GetConverterKeyValue. Unlike the proxy path, an empty key still writes the attribute
            // here.
            if (binding.Converter != null)
            {
                var keyValue = GetConverterKeyValue(markupObject, binding.Converter);
                singlePropertyElment.SetAttribute("Converter", string.Format(CultureInfo.InvariantCulture, "{{utility:TypeConverterExtension {0}}}", keyValue));
            }

            // Mode is written only when it differs from Default, for example Mode="TwoWay".
            if (binding.Mode != BindingMode.Default)
            {
                singlePropertyElment.SetAttribute("Mode", binding.Mode.ToString());
            }

            if (binding.ValidatesOnExceptions)
            {
                singlePropertyElment.SetAttribute("ValidatesOnExceptions", "False");
            }

            // A fallback value, when present, becomes a child element of the Binding element.
            PopulateFallbackValue(binding, singlePropertyElment);

            // The Binding goes inside the property element, and that element goes onto the parent.
            propertyElement.AppendChild(singlePropertyElment);
            collectionElementToAppend.AppendChild(propertyElement);
        }

        private static void SerializeProperty(XmlElement xmlElement, MarkupObject markupObject, MarkupProperty markupProperty)
        {
            // The same read-only filter as in ProcessProperties is repeated because content
            // properties reach this method directly.
            if (IsReadOnlyNonCollectionProperty(markupProperty))
            {
                return;
            }

            // Scalars become attributes on xmlElement.
            if (!markupProperty.IsComposite)
            {
                var attribute = GetValueAsStringAttribute(markupObject, markupProperty);
                xmlElement.Attributes.Append(attribute);
                return;
            }

            // Writable, class-typed collection properties get an element for the collection's
            // runtime type, and the items go inside it. Otherwise the items go directly under
            // xmlElement.
            var collectionElement = CreateCollectionElement(markupProperty);
            if (collectionElement != null)
            {
                xmlElement.AppendChild(collectionElement);
                xmlElement = collectionElement;
            }

            // Array, list, dictionary and single object are tried in turn, and the first handler
            // that accepts the value wins.
            var propertyValue = GetPropertyValue(markupProperty);

            if (SerializeAsArray(xmlElement, propertyValue))
            {
                return;
            }

            if (SerializeAsCollection(xmlElement, propertyValue))
            {
                return;
            }

            if (SerializeAsDictionary(xmlElement, propertyValue, markupObject))
            {
                return;
            }

            // Single object: isContent is false, so a string value becomes text inside the
            // property element.
            SerializeObject(propertyValue, xmlElement, false);
        }

        private static bool SerializeAsCollection(XmlElement xmlElement, object value)
        {
            var list = value as IList;
            if (list == null)
            {
                return false;
            }

            // With zero or several items each is serialized as content, so strings get their own
            // element. An empty list writes nothing but still counts as handled.
            if (list.Count != 1)
            {
                foreach (var item in list)
                {
                    SerializeObject(item, xmlElement, true);
                }

                return true;
            }

            var singleItem = list[0];
            var isContent = true;
            // For example, a collection marked with wrapper type W holding one W whose content
            // property holds "abc" is written as the text abc rather than as a W element.
            var contentWrapperType = GetContentWrapperType(list);
            if (contentWrapperType != null)
            {
                var itemType = singleItem.GetType();
                if (itemType == contentWrapperType)
                {
                    var contentPropertyName = GetContentPropertyName(itemType);
                    if (!string.IsNullOrEmpty(contentPropertyName))
                    {
                        // The content property is read through the reflection-only service, using
                        // the item type's full name and its assembly location.
                        singleItem = ReflectionService.GetProperty(itemType.FullName, itemType.Assembly.Location, contentPropertyName).GetValue(singleItem, null);
                    }
                }

                // Once a wrapper attribute exists, isContent is false even when the item is not of
                // the wrapper type, so a string item becomes a text node.
                isContent = false;
            }

            SerializeObject(singleItem, xmlElement, isContent);
            return true;
        }

        private static bool SerializeAsArray(XmlElement xmlElement, object value)
        {
            var arrayExtension = value as ArrayExtension;
            if (arrayExtension == null)
            {
                return false;
            }

            // The array element uses the array prefix, element name and namespace constants. Its
            // Type attribute is built from ArrayTypeFormat with the item type's prefix and name.
            var arrayElement = xmlDocument.CreateElement(XamlWriterConstants.ArrayPrefix, XamlWriterConstants.ArrayElementName, XamlWriterConstants.ArrayNamespace);
            var itemType = arrayExtension.Type;
            var prefix = GetNamespacePrefix(itemType);
            arrayElement.SetAttribute(XamlWriterConstants.TypeAttributeName, string.Format(CultureInfo.InvariantCulture, XamlWriterConstants.ArrayTypeFormat, prefix, itemType.Name));
            xmlElement.AppendChild(arrayElement);

            // The items are written under the array element like any list; the return value is not
            // needed.
            SerializeAsCollection(arrayElement, arrayExtension.Items);
            return true;
        }

        private static bool SerializeAsDictionary(XmlElement xmlElement, object value, MarkupObject markupObject)
        {
            var dictionary = value as IDictionary;
            if (dictionary == null)
            {
                return false;
            }

            // For owners that are not UserControls, every entry is written with its key passed on
            // as the element's key.
            if (!typeof(UserControl).IsAssignableFrom(markupObject.ObjectType))
            {
                foreach (DictionaryEntry entry in dictionary)
                {
                    SerializeObject(entry.Key, entry.Value, xmlElement, true);
                }

                return true;
            }

            // For UserControl owners, only ResourceDictionary entries whose key is absent from a
            // freshly created instance's resources are written. Other dictionaries on a
            // UserControl write nothing yet still return true.
            var resourceDictionary = dictionary as ResourceDictionary;
            if (resourceDictionary != null && resourceDictionary.Count > 0)
            {
                var defaultResources = GetDefaultResources(markupObject.ObjectType);
                foreach (DictionaryEntry entry in resourceDictionary)
                {
                    if (defaultResources == null || !defaultResources.Contains(entry.Key))
                    {
                        SerializeObject(entry.Key, entry.Value, xmlElement, true);
                    }
                }
            }

            return true;
        }

        private static ResourceDictionary GetDefaultResources(Type type)
        {
            if (!resourceDictionaries.ContainsKey(type))
            {
                ResourceDictionary resources;
                try
                {
                    // Creates an instance with the default constructor, once per type, to learn
                    // which resources the control defines itself.
                    var userControl = Activator.CreateInstance(type) as UserControl;
                    resources = userControl == null ? null : userControl.Resources;
                }
                catch (Exception)
                {
                    // A failing construction returns null without caching, so it is retried on the
                    // next call and, meanwhile, every entry is written.
                    return null;
                }

                resourceDictionaries[type] = resources;
            }

            return resourceDictionaries[type];
        }

        private static Type GetContentWrapperType(ICollection collection)
        {
            // Reads ContentWrapperAttribute from the collection's markup object attributes, giving
            // null when it is absent.
            var contentWrapperAttribute = MarkupWriter.GetMarkupObjectFor(collection).Attributes[typeof(ContentWrapperAttribute)] as ContentWrapperAttribute;
            if (contentWrapperAttribute != null)
            {
                return contentWrapperAttribute.ContentWrapper;
            }

            return null;
        }

        private static XmlElement CreateCollectionElement(MarkupProperty markupProperty)
        {
            // Returns null for values that are not collections, for properties without a
            // descriptor or that are read-only, and for declared types that are not classes, such
            // as interfaces. Otherwise it returns an element named after the value's runtime type.
            var value = GetPropertyValue(markupProperty);
            if (!(value is ICollection))
            {
                return null;
            }

            if (markupProperty.PropertyDescriptor == null || markupProperty.PropertyDescriptor.IsReadOnly)
            {
                return null;
            }

            if (!markupProperty.PropertyType.IsClass)
            {
                return null;
            }

            return CreateXmlElement(value.GetType());
        }

        /// <summary>
        /// Serializes the property into a copy of the given property element and inserts the copy as the
        /// first child of the parent element, unless the result is an empty property element.
        /// </summary>
        /// <param name="xmlElement">The xml element.</param>
        /// <param name="markupObject">The markup object.</param>
        /// <param name="markupProperty">The markup property.</param>
        /// <param name="parentElement">The increasing element level.</param>
        private static void SerializeChildrenCollectionProperty(XmlElement xmlElement, MarkupObject markupObject, MarkupProperty markupProperty, XmlElement parentElement)
        {
            // The shallow clone keeps the element's name and attributes but no children, and the
            // original element is never attached.
            var xmlElementCopy = xmlElement.CloneNode(false) as XmlElement;
            if (xmlElementCopy == null)
            {
                return;
            }

            SerializeProperty(xmlElementCopy, markupObject, markupProperty);

            // When serialization adds nothing, nothing is inserted.
            var firstChild = xmlElementCopy.FirstChild;
            if (firstChild == null)
            {
                return;
            }

            // An empty property element as the first child is treated as no content, and the copy
            // is dropped.
            if (firstChild.Name == Constants.PropertyElementName && !firstChild.HasChildNodes)
            {
                return;
            }

            xmlElement = xmlElementCopy;

            // Inserted as the first child so that it precedes every element appended to the parent
            // earlier.
            if (parentElement.FirstChild != null)
            {
                parentElement.InsertBefore(xmlElement, parentElement.FirstChild);
            }
            else
            {
                parentElement.AppendChild(xmlElement);
            }
        }

        private static void SerializeStyleProperty(MarkupObject markupObject, MarkupProperty markupProperty, XmlElement xmlElement)
        {
            string setValue;
            var parent = StyleHelper.GetCurrentStyleOnElement(markupObject.Instance as FrameworkElement);
            // An empty or null style text means no attribute is written.
            if (string.IsNullOrEmpty(parent))
            {
                return;
            }

            var styleMarkupExtensionType = typeof(StyleMarkupExtension);
            var prefix = GetNamespacePrefix(styleMarkupExtensionType);
            // The value is {prefix:StyleMarkupExtension immediately followed by the style text
            // returned above}.
            setValue = string.Format(CultureInfo.InvariantCulture, "{{{0}:{1}{2}}}", prefix, styleMarkupExtensionType.Name, parent);

            xmlElement.SetAttribute(markupProperty.Name, setValue);
        }

        private static XmlElement GetCollectionPropertyRoot(MarkupObject markupObject, MarkupProperty markupProperty)
        {
            // Without a property, the element is simply named after the object's type.
            var type = markupObject.ObjectType;
            var name = type.Name;
            if (markupProperty != null)
            {
                // For an attached property, the element takes the property's name and the
                // namespace of the owner type found through the instance's descriptors, falling
                // back to the object's own type.
                if (markupProperty.IsAttached)
                {
                    name = markupProperty.Name;
                    var dependencyProperty = GetDependencyProperty(markupObject, markupProperty);
                    if (dependencyProperty != null)
                    {
                        type = dependencyProperty.OwnerType;
                    }
                }
                else if (!string.IsNullOrEmpty(markupProperty.Name))
                {
                    // For example, a Grid's ColumnDefinitions gives an element named
                    // Grid.ColumnDefinitions.
                    name = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", type.Name, markupProperty.Name);
                }
            }

            return GetXamlElement(type, name);
        }

        /// <summary>
        /// Calls TypeDescriptor.GetProperties once per instance per Save; keys are compared with
        /// the dictionary's default comparer.
        /// </summary>
        private static PropertyDescriptorCollection GetPropertyDescriptorsOfTypeAppliedToControl(object element)
        {
            PropertyDescriptorCollection result;
            if (elementParentTemplateProperties.TryGetValue(element, out result))
            {
                return result;
            }

            result = TypeDescriptor.GetProperties(element);
            elementParentTemplateProperties.Add(element, result);
            return result;
        }

        private static DependencyProperty GetDependencyProperty(MarkupObject markupObject, MarkupProperty proeprty)
        {
            // The indexer returns null for names the instance does not expose, and then no
            // dependency property is returned.
            var propertyDescriptor = GetPropertyDescriptorsOfTypeAppliedToControl(markupObject.Instance)[proeprty.Name];
            if (propertyDescriptor == null)
            {
                return null;
            }

            return DependencyPropertyDescriptor.FromProperty(propertyDescriptor).DependencyProperty;
        }

        private static XmlElement CreateXmlElement(Type type)
        {
            return GetXamlElement(type, type.Name);
        }

        private static XmlElement GetXamlElement(Type type, string elementName)
        {
            XmlElement result;
            // WPF-default types go in the presentation namespace without a prefix; others get
            // their prefix and URI from the namespace manager.
            if (IsWPFDefaultNamespace(type))
            {
                result = xmlDocument.CreateElement(elementName, Constants.PresetationNamespaceForWpfPresetationNamespace);
            }
            else
            {
                string namespaceUri;
                var prefix = GetNamespace(type, out namespaceUri);
                result = xmlDocument.CreateElement(prefix, elementName, namespaceUri);
            }

            return result;
        }

        private static XmlAttribute GetValueAsStringAttribute(MarkupObject markupObject, MarkupProperty markupProperty)
        {
            var value = GetPropertyValueString(markupProperty);
            return GetValueAttribute(markupObject, markupProperty, value);
        }

        private static XmlAttribute GetValueAttribute(MarkupObject markupObject, MarkupProperty markupProperty, string valueToSet)
        {
            XmlAttribute attributeToAdd;
            // Attached properties are qualified with their owner's namespace, while other
            // properties use the plain property name.
            if (markupProperty.IsAttached)
            {
                attributeToAdd = GetAttachedPropertyAttribute(markupObject, markupProperty);
            }
            else
            {
                attributeToAdd = xmlDocument.CreateAttribute(markupProperty.Name);
            }

            attributeToAdd.Value = valueToSet;
            return attributeToAdd;
        }

        private static XmlAttribute GetAttachedPropertyAttribute(MarkupObject markupObject, MarkupProperty markupProperty)
        {
            // The owner comes from the MarkupProperty's dependency property but is replaced by the
            // owner found through the instance's descriptors when that lookup succeeds.
            var ownerType = markupProperty.DependencyProperty.OwnerType;
            var dependencyProperty = GetDependencyProperty(markupObject, markupProperty);
            if (dependencyProperty != null)
            {
                ownerType = dependencyProperty.OwnerType;
            }

            // The xml:space attached property becomes an attribute named by the
            // EmptyNamespacePrefix constant.
            if (markupProperty.DependencyProperty == XmlAttributeProperties.XmlSpaceProperty)
            {
                return xmlDocument.CreateAttribute(XmlConstants.EmptyNamespacePrefix);
            }

            if (IsWPFDefaultNamespace(ownerType))
            {
                return xmlDocument.CreateAttribute(markupProperty.Name);
            }

            string name;
            var prefix = GetNamespace(ownerType, out name);
            return xmlDocument.CreateAttribute(prefix, markupProperty.Name, name);
        }

        private static string GetPropertyValueString(MarkupProperty markupProperty)
        {
            var propertyValue = GetPropertyValue(markupProperty);
            // Type values are written by bare name for WPF types and as prefix.Name, joined with a
            // dot, for others.
            var type = propertyValue as Type;
            if (type != null)
            {
                var t = type;
                if (IsWPFDefaultNamespace(t))
                {
                    return t.Name;
                }

                var namespacePrefix = GetNamespacePrefix(t);
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", namespacePrefix, t.Name);
            }

            // DependencyProperty values, such as a Setter's Property, are written by name,
            // qualified when attached.
            var dependencyProperty = propertyValue as DependencyProperty;
            if (dependencyProperty != null)
            {
                return GetDependencyPropertyName(dependencyProperty);
            }

            return GetNonDependencyPropertyName(markupProperty);
        }

        private static string GetDependencyPropertyName(DependencyProperty property)
        {
            try
            {
                // Looks the property up by name on its owner. Attached ones are owner-qualified,
                // for example Grid.RowProperty gives Grid.Row, while regular ones give the bare
                // name such as Width.
                var dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromName(property.Name, property.OwnerType, property.OwnerType);
                if (dependencyPropertyDescriptor != null && dependencyPropertyDescriptor.IsAttached)
                {
                    return GetPropertyAsString(property.OwnerType, property.Name);
                }
            }
            catch (ArgumentException)
            {
                // A lookup that throws ArgumentException also yields the owner-qualified form.
                return GetPropertyAsString(property.OwnerType, property.Name);
            }

            return property.Name;
        }

        private static string GetPropertyAsString(Type type, string propertyName)
        {
            // Gives Owner.Name for WPF-default types and prefix:Owner.Name for others.
            if (IsWPFDefaultNamespace(type))
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", type.Name, propertyName);
            }

            var namespacePrefix = GetNamespacePrefix(type);
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}.{2}", namespacePrefix, type.Name, propertyName);
        }

        private static string GetNonDependencyPropertyName(MarkupProperty markupProperty)
        {
            var value = string.Empty;
            try
            {
                // StringValue is the WPF serializer's string form. A FileNotFoundException is
                // logged and an empty value is written, while other exceptions propagate.
                value = markupProperty.StringValue;
            }
            catch (FileNotFoundException ex)
            {
                log.Error(string.Format(CultureInfo.InvariantCulture, Constants.PropertyValueEvaluationError, markupProperty.Name), ex);
            }

            return value;
        }

        private static void CreateWPFTemplateBindingAttribute<T>(XmlElement collectionElementToAppend, MarkupObject markupObject, MarkupProperty markupProperty, Binding markupExtension)
        {
            // T is the proxy factory type; only its name and namespace prefix appear in the
            // output.
            var dataItemType = typeof(T);
            var dataItemPrefix = GetNamespacePrefix(dataItemType);

            if (markupExtension.Converter == null)
            {
                // Without a converter, a single attribute {prefix:TypeName path} is written.
                collectionElementToAppend.SetAttribute(markupProperty.Name, string.Format(CultureInfo.InvariantCulture, "{{{0}:{1} {2}}}", dataItemPrefix, dataItemType.Name, markupExtension.Path.Path));
                return;
            }

            var converterKey = GetConverterKeyValue(markupObject, markupExtension.Converter);
            if (string.IsNullOrEmpty(converterKey))
            {
                // An empty converter key means nothing at all is written for this property.
                return;
            }

            // With a converter, a property element is written containing one utility-namespace
            // child. That child carries the data item type, path, converter key, converter
            // parameter, optional validation flag and fallback value.
            var xmlElement = GetCollectionPropertyRoot(markupObject, markupProperty);
            var childElement = xmlDocument.CreateElement(Constants.UtilityXamlFileVirtualNamespace, Constants.UtilityXamlFileNamespace);
            childElement.SetAttribute(XamlWriterConstants.DataItemNameSpaceInXaml, string.Format(CultureInfo.InvariantCulture, "{2}{0}:{1}{3}", dataItemPrefix, dataItemType.Name, XamlWriterConstants.OpeningBracket, XamlWriterConstants.ClosingBracket));
            childElement.SetAttribute(XamlWriterConstants.PathProperty, markupExtension.Path.Path);
            childElement.SetAttribute(XamlWriterConstants.ConverterProperty, string.Format(CultureInfo.InvariantCulture, "{0}", converterKey));
            PopulateConverterParameter(markupExtension, childElement);

            if (markupExtension.ValidatesOnExceptions)
            {
                childElement.SetAttribute(XamlWriterConstants.ValidatesOnExceptions, XamlWriterConstants.FalseAsAStringValue);
            }

            PopulateFallbackValue(markupExtension, childElement);
            xmlElement.AppendChild(childElement);
            collectionElementToAppend.AppendChild(xmlElement);
        }

        /// <summary>
        /// Serializes bindings that point to design-time resources as static references to resource items.
        /// </summary>
        /// <param name="collectionElementToAppend">The collection element to append.</param>
        /// <param name="markupObject">The markup object.</param>
        /// <param name="markupProperty">The markup property.</param>
        /// <param name="binding">The binding.</param>
        private static void CreatePeldevioExpressionAttribute(XmlElement collectionElementToAppend, MarkupObject markupObject, MarkupProperty markupProperty, Binding binding)
        {
            // Values equal to the style or attribute default are left out.
            if (IsPropertyValueDefault(markupObject, markupProperty))
            {
                return;
            }

            // Assumes the binding's Source implements both IDesignerResourceItem and
            // IResourceItem; the casts throw otherwise.
            var designerItem = (IDesignerResourceItem)binding.Source;
            var resourceItem = (IResourceItem)designerItem;

            var dataTemplateResourceValue = string.Empty;
            // A null ReferenceValue gives an empty attribute value; otherwise its ToString text is
            // written.
            if (resourceItem.ReferenceValue != null)
            {
                dataTemplateResourceValue = resourceItem.ReferenceValue.ToString();
            }

            var dataTemplateValueAttribute = GetValueAttribute(markupObject, markupProperty, dataTemplateResourceValue);
            collectionElementToAppend.Attributes.Append(dataTemplateValueAttribute);
        }

        /// <summary>
        /// Writes a non-empty string converter parameter of the binding as an attribute.
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <param name="bindingNode">The binding node.</param>
        private static void PopulateConverterParameter(Binding binding, XmlElement bindingNode)
        {
            if (binding.ConverterParameter == null)
            {
                return;
            }

            // Only non-empty string parameters are written, and parameters of any other type are
            // ignored.
            var converterParameter = binding.ConverterParameter as string;
            if (converterParameter == null || converterParameter == string.Empty)
            {
                return;
            }

            bindingNode.SetAttribute(XamlWriterConstants.ConverterParameterProperty, converterParameter);
        }

        /// <summary>
        /// Gets the converter key value.
        /// </summary>
        /// <param name="markupObject">The markup object.</param>
        /// <param name="converter">The converter.</param>
        /// <returns>The converter key.</returns>
        private static string GetConverterKeyValue(MarkupObject markupObject, IValueConverter converter)
        {
            var frameworkElement = markupObject.Instance as FrameworkElement;
            if (frameworkElement == null)
            {
                return FindAlternateValueForConverter(markupObject, converter);
            }

            // For a FrameworkElement, the key under which the converter is stored in resources is
            // used. A missing or non-string key gives an empty string.
            var key = DependencyObjectPropertyBinder.GetExistingResourceKey(frameworkElement, converter) as string;
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            return key;
        }

        /// <summary>
        /// Get the key of the converter if it exists.
        /// </summary>
        /// <param name="markupObject">The markup object containing the converter search.</param>
        /// <param name="converter">The converter to search for.</param>
        /// <returns>Key of the converter in resources.</returns>
        private static string FindAlternateValueForConverter(MarkupObject markupObject, IValueConverter converter)
        {
            var dependencyObject = markupObject.Instance as DependencyObject;
            if (dependencyObject == null)
            {
                return string.Empty;
            }

            // Builds the type name followed by a dot and the PeldevioConverterGlueSuffix constant.
            // Instances that are not DependencyObjects get an empty string.
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", dependencyObject.GetType().Name, Constants.PeldevioConverterGlueSuffix);
        }

        /// <summary>
        /// Serializes binding fallback expression as a local object in the XAML file.
        /// </summary>
        /// <param name="baseBinding">The baseBinding.</param>
        /// <param name="bindingNode">The binding node.</param>
        private static void PopulateFallbackValue(BindingBase baseBinding, XmlElement bindingNode)
        {
            // Null, UnsetValue and empty-string fallbacks write nothing.
            if (baseBinding.FallbackValue == null || baseBinding.FallbackValue == DependencyProperty.UnsetValue)
            {
                return;
            }

            var @string = baseBinding.FallbackValue as string;
            if (@string != null)
            {
                if ((string)baseBinding.FallbackValue == string.Empty)
                {
                    return;
                }
            }

            var value = xmlDocument.CreateElement(XamlWriterConstants.FallbackValueElementName, XamlWriterConstants.FallbackValueNamespace);

            // A VariantValue is unwrapped, and the binding's own FallbackValue is replaced with
            // the inner value before serializing, so saving changes the binding object.
            var variantValue = baseBinding.FallbackValue as VariantValue;
            if (variantValue != null)
            {
                baseBinding.FallbackValue = variantValue.Value;
            }

            // isContent is false, so a string fallback becomes text inside the FallbackValue
            // element.
            SerializeObject(baseBinding.FallbackValue, value, false);
            bindingNode.AppendChild(value);
        }

        private static Binding GetBindingExpressionOnElement(MarkupObject markupObject, MarkupProperty markupProperty)
        {
            // Only DependencyObject instances with a dependency property can carry a binding;
            // anything else gives null.
            var element = markupObject.Instance as DependencyObject;
            if (element != null && markupProperty.DependencyProperty != null)
            {
                // GetBindingExpression finds only plain binding expressions, whose ParentBinding
                // is returned.
                var bindingExpression = BindingOperations.GetBindingExpression(element, markupProperty.DependencyProperty);
                if (bindingExpression == null)
                {
                    return GetBindingExpressionFromMultipleBindings(element, markupProperty.DependencyProperty);
                }

                return bindingExpression.ParentBinding;
            }

            return null;
        }

        /// <summary>
        /// Retrives the binding from the multi binding of the parent container.
        /// </summary>
        /// <param name="element">A target element.</param>
        /// <param name="dependencyProperty">A dependency property.</param>
        /// <returns>
        /// The binding.
        /// </returns>
        private static Binding GetBindingExpressionFromMultipleBindings(DependencyObject element, DependencyProperty dependencyProperty)
        {
            var parentContainer = element as IParentContainer;
            // The element must be an IParentContainer with a non-null parent; the cast throws if
            // that parent is not a DependencyObject.
            var parent = (DependencyObject)(parentContainer != null ? parentContainer.Parent : null);
            if (parent == null)
            {
                return null;
            }

            // Any BindableAttribute with Bindable false on the property's descriptor means no
            // binding is reported.
            foreach (var attributes in DependencyPropertyDescriptor.FromProperty(dependencyProperty, element.GetType()).Attributes)
            {
                var attribute = attributes as BindableAttribute;
                if (attribute == null)
                {
                    continue;
                }

                if (!attribute.Bindable)
                {
                    return null;
                }
            }

            // The first public property of the parent marked with MultiTextPropertyAttribute is
            // taken as the host of the multi binding.
            var instanceProperty = parent.GetType().GetProperties().FirstOrDefault(property =>
                property.GetCustomAttributes(typeof(MultiTextPropertyAttribute), false).Any());

            if (instanceProperty == null)
            {
                return null;
            }

            var instanceDependencyProperty = parent.GetDependencyProperty(instanceProperty.Name);
            var multipleBindingExpression = BindingOperations.GetMultiBindingExpression(parent, instanceDependencyProperty);
            if (multipleBindingExpression == null || (multipleBindingExpression.BindingExpressions.Count == 0))
            {
                return null;
            }

            // The element's interval index selects which child expression belongs to it; the cast
            // to BindingExpression throws for any other expression kind.
            var indexOfPropertyUsingCurrentBinding = Peldevio.ApplicationFramework.Common.Utilities.StringIntervalHelper.GetIndexOfCurrentStringInterval(element, parent);
            return ((BindingExpression)multipleBindingExpression.BindingExpressions[indexOfPropertyUsingCurrentBinding]).ParentBinding;
        }

        private static string GetContentPropertyName(Type type)
        {
            // Only types that carry the attribute are cached, so types without one repeat the
            // reflection on each call.
            if (types.TryGetValue(type, out var name))
            {
                return name;
            }

            // inherit is true, so a base class attribute counts; for example Button gets Content
            // from ContentControl.
            var customAttributes = type.GetCustomAttributes(typeof(ContentPropertyAttribute), true) as ContentPropertyAttribute[];
            if (customAttributes == null || customAttributes.Length == 0)
            {
                return string.Empty;
            }

            var propertyAttribute = customAttributes[0];
            types.Add(type, propertyAttribute.Name);
            return propertyAttribute.Name;
        }

        private static void SerializeProcessingInstruction(object member, XmlElement xmlElementToReturn)
        {
            if (member == null)
            {
                // Only dictionary entries pass a member, so other objects get no key.
                return;
            }

            // The key text is the member's ToString result; an empty or null result throws
            // NotImplementedException.
            var key = member.ToString();
            if (string.IsNullOrEmpty(key))
            {
                throw new NotImplementedException("Processing instructions are empty: ");
            }

            // Written as the KeyAttributeName attribute in the KeyNamespace.
            xmlElementToReturn.SetAttribute(XamlWriterConstants.KeyAttributeName, XamlWriterConstants.KeyNamespace, key);
        }

        private static string GetNamespacePrefix(Type type)
        {
            string result;
            // Returns only the prefix and discards the namespace URI.
            return GetNamespace(type, out result);
        }

        private static string GetNamespace(Type type, out string namespaceUri)
        {
            string prefix;
            // Relies on the namespace manager of the Save that is currently running.
            namespaceManager.GenerateNamespace(type, out namespaceUri, out prefix);
            return prefix;
        }

        /// <summary>
        /// Serializes XML namespaces used in the current WPF document into the XML node.
        /// </summary>
        private static void SaveQualifiedNamespaces()
        {
            var firstChild = xmlDocument.DocumentElement;
            // Without a document element, no declarations are written.
            if (firstChild == null)
            {
                return;
            }

            foreach (var prefix in namespaceManager.GetPrefixes())
            {
                // These two prefixes are never declared on the root here.
                if (prefix == Constants.PeldevioPrefix || prefix == Constants.DVCPrefix)
                {
                    continue;
                }

                var namespaceURI = namespaceManager.LookupNamespace(prefix);
                // Each remaining prefix gets an attribute whose name is built from the prefix and
                // its URI and whose value is the URI.
                var name = namespaceManager.GenerateNamespaceAttributeName(prefix, namespaceURI);
                firstChild.SetAttribute(name, namespaceURI);
            }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Saves the specified object to <see cref="Stream" />.
        /// </summary>
        /// <param name="obj">
        /// Source object that can be converted to its XAML representation.
        /// </param>
        /// <param name="stream">Stream to save the XAML code to.</param>
        public static void Save(object obj, Stream stream)
        {
            // StreamWriter's default encoding is UTF-8, and writing starts at the stream's
            // beginning. The writer is flushed but not disposed, so the stream stays open for the
            // caller, and no additional types are passed on.
            var streamWriter = new StreamWriter(stream);
            stream.Seek(0, SeekOrigin.Begin);
            streamWriter.Write(Save(obj));
            streamWriter.Flush();
        }

        /// <summary>
        /// Writes the start, content and end of the specified object as a xaml string to <see cref="XmlWriter" />.
        /// </summary>
        /// <param name="obj">
        /// Source object that can be converted to its XAML representation.
        /// </param>
        /// <param name="xmlWriter"> <see cref="XmlWriter" /> where to write the output.</param>
        /// <param name="additionalTypes">
        /// Additional types that should be processed. This should be used for non-WPF objects that need to be
        /// serialized.
        /// </param>
        public static void Save(object obj, XmlWriter xmlWriter, Type[] additionalTypes = null)
        {
            // WriteRaw writes the returned markup unchanged, without escaping it.
            xmlWriter.WriteRaw(Save(obj, additionalTypes));
            xmlWriter.Flush();
        }

        /// <summary>
        /// Check whether the given type is ab instance of WPF default namespace.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>Is it the WPF default namespace instance.</returns>
        public static bool IsWPFDefaultNamespace(Type type)
        {
            string xamlNamespace;
            // True only when the namespace lookup for the type's CLR namespace and assembly
            // succeeds and yields the presentation namespace; unmapped types return false.
            if (XamlNamespaceManager.LookupXamlNamespaceDefinition(type.Namespace, type.Assembly, out xamlNamespace))
            {
                return xamlNamespace == Constants.PresetationNamespaceForWpfPresetationNamespace;
            }

            return false;
        }

        /// <summary>
        /// Reads the value of the property; a <see cref="NullReferenceException"/> thrown while reading
        /// is logged and <c>null</c> is returned.
        /// </summary>
        /// <param name="markupProperty">The markup property.</param>
        /// <returns>The value of the property, or <c>null</c> if it could not be read.</returns>
        private static object GetPropertyValue(MarkupProperty markupProperty)
        {
            // Only NullReferenceException is caught; it is logged and null is returned, while
            // other exceptions propagate.
            try
            {
                return markupProperty.Value;
            }
            catch (NullReferenceException nullReferenceException)
            {
                log.Error(Constants.PropertyValueEvaluationErrorNullReference, nullReferenceException);
            }

            return null;
        }

        #endregion
    }
}
