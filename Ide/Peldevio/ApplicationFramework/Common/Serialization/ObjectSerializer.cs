/*
 * Turns object graphs into XML documents and back. Each object becomes an element that carries its
 * assembly-qualified type and then, depending on what the object is, a construction recipe,
 * dictionary entries, collection items, an enum's converter text or its properties, all built
 * recursively through SerializeMainNode. Reading runs the other way through the inherited
 * ReadObject, with this class overriding property reading, primitive conversion, type lookup and
 * construction from a stored recipe. Every written document passes through the encryption strategy
 * before it is saved or returned, and every loaded document or string is decrypted before it is
 * read. When the component creator offers a designer host with a script event service, the
 * hooked-up event handlers are written with each object and hooked up again when it is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    /// <summary>
    /// The object serializer class.
    /// </summary>
    public partial class ObjectSerializer : ObjectSerializerCF, IObjectSerializer, IObjectDeserializer
    {
        /// <summary>
        /// Applied last when writing (EncryptDocument) and first when reading (DecryptDocument);
        /// the parameterless and single-argument constructors pass a non-encrypting strategy here.
        /// </summary>
        private readonly IXmlEncryptionStrategyDesigntime encryptionStrategy;

        /// <summary>
        /// Element name of the construction recipe written by TrySerializeUsingConverter;
        /// TryDeserializeWithInstanceDescriptor only acts when a node's first child has exactly
        /// this name.
        /// </summary>
        private const string InstanceDescriptor = "InstanceDescriptor";
        /// <summary>
        /// Attribute in the serializer namespace holding an array's element count, e.g. "3" for an
        /// int[3]; it is written both for array objects and for array-valued properties.
        /// </summary>
        private const string arrayLength = "arrayLength";

        private static readonly ILog Log = LogManager.GetLogger(typeof(ObjectSerializer));

        /// <summary>
        /// Maintained for hook up event handler while deserialization.
        /// </summary>
        private IScriptEventService scriptEventService;

        /// <summary>
        /// Builds new instances while reading, provides the designer host from which the event
        /// service is looked up, the AllowChangeName switch used by ReadProperty, and the
        /// component-created notification.
        /// </summary>
        private readonly ISerializedObjectComponentCreator componentCreator;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectSerializer"/> class.    
        /// </summary>
        public ObjectSerializer()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectSerializer"/> class.    
        /// </summary>
        /// <param name="serializedObjectComponentCreator">The serialized object component creator.</param>
        public ObjectSerializer(ISerializedObjectComponentCreator serializedObjectComponentCreator) : this(new XmlNonEncryptionStrategyDesigntime(), serializedObjectComponentCreator)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectSerializer"/> class.    
        /// </summary>
        /// <param name="serializationEncryptionStrategy">The serialization encryption strategy.</param>
        /// <param name="serializedObjectComponentCreator">The serialized object component creator.</param>
        public ObjectSerializer(
            IXmlEncryptionStrategyDesigntime serializationEncryptionStrategy, 
            ISerializedObjectComponentCreator serializedObjectComponentCreator = null)
        {
            // Without a creator a default one is built, so componentCreator is never null after
            // this line; SetUpDesignerDependentStuff reads its DesignerHost next.
            componentCreator = serializedObjectComponentCreator ?? new SerializedObjectComponentCreator(null, false, null);
            encryptionStrategy = serializationEncryptionStrategy;

            // Must run after componentCreator is assigned because it reads the designer host from
            // it; with no host, scriptEventService stays null and both event writing and event
            // loading are skipped.
            SetUpDesignerDependentStuff();
        }

        /// <summary>
        /// Serializes to file.
        /// </summary>
        /// <param name="objectToSave">The object to save.</param>
        /// <param name="filePath">The file path.</param>
        public void SerializeToFile(object objectToSave, string filePath)
        {
            var xmlDoc = Serialize(objectToSave);
            // The document handed to Save has already been passed through the encryption strategy
            // by Serialize.
            Save(filePath, xmlDoc);
        }

        /// <summary>
        /// Serializes to string.
        /// </summary>
        /// <param name="objectToSerialize">The object to serialize.</param>
        /// <returns>
        /// Serialized string value from given object
        /// </returns>
        public string SerializeToString(object objectToSerialize)
        {
            var xmlDoc = Serialize(objectToSerialize);
            // InnerXml gives the possibly encrypted document as one string, without the
            // indentation that Save adds.
            return xmlDoc.InnerXml;
        }

        /// <summary>
        /// Deseralizes the file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>
        /// Returns .NET object from serialized file
        /// </returns>
        public override object DeseralizeFile(string filePath)
        {
            var doc = Load(filePath);
            // Load has already decrypted the document, so the reader sees the plain object XML.
            return DeseralizeObject(doc);
        }

        /// <summary>
        /// Loads the file from the specified filename into memory.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// An <see cref="T:System.Xml.XmlDocument"/> for the specified file name.
        /// </returns>
        public XmlDocument Load(string fileName)
        {
            var document = ReadFromFile(fileName);
            // Decryption happens right after the raw read, so every caller of Load receives the
            // same form of document that Serialize built before encrypting.
            return encryptionStrategy.DecryptDocument(document);
        }

        /// <summary>
        /// Reads from string.
        /// </summary>
        /// <param name="objectString">The object string.</param>
        /// <returns>
        /// Xml document of given string
        /// </returns>
        protected override XmlDocument ReadFromString(string objectString)
        {
            var document = base.ReadFromString(objectString);
            // The same decryption as in Load, so string input and file input go through one
            // reading path.
            return encryptionStrategy.DecryptDocument(document);
        }

        #region Xml Serialization Helper Method's

        /// <summary>
        /// Serializes the specified object and returns the xml document. 
        /// </summary>
        /// <param name="objectToSerialize">The object to serialize.</param>
        /// <returns>an <see cref="XmlDocument"/> containing the serialized object</returns>
        private XmlDocument Serialize(object objectToSerialize)
        {
            XmlElement root;
            var doc = new XmlDocument();
            // The declaration and the processing instruction are added before the root element so
            // that they come first in the document.
            doc.AddXmlDeclaration();
            doc.AddPeldevioProcessingInstructionTarget();

            //Save the root element node
            root = SerializeRootNode(doc);

            //Save the main node
            root.AppendChild(SerializeMainNode(objectToSerialize, doc));

            doc.AppendChild(root);

            // The whole document, declaration included, goes to the strategy, and what it returns
            // is the result, so callers may get a different XmlDocument instance from the one
            // built here.
            return encryptionStrategy.EncryptDocument(doc);
        }

        private void Save(string FileName, XmlDocument doc)
        {
            // A StreamWriter on a path creates the file or overwrites an existing one; the writers
            // are disposed inner first, so the XML writer flushes into the stream before the
            // stream closes.
            using (var writer = new StreamWriter(FileName)) {

                using (var xmlWriter = new XmlTextWriter(writer)) {
                    xmlWriter.Formatting = Formatting.Indented;
                    doc.WriteTo(xmlWriter);
                }
            }
        }

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="type">The type.</param>
        /// <param name="siteName">Name of the site.</param>
        /// <returns></returns>
        protected override object CreateInstance(XmlNode node, Type type, string siteName)
        {
            // Construction is handed to the component creator together with
            // TryDeserializeWithInstanceDescriptor as a callback, so a node holding a stored
            // recipe can be rebuilt through it, and with the culture for any text conversion.
            return componentCreator.CreateNewInstanceObject(node, type, siteName, TryDeserializeWithInstanceDescriptor, SerializationCulture);
        }

        /// <summary>
        /// Helpers method to serialize root node
        /// </summary>
        /// <returns></returns>
        private XmlElement SerializeRootNode(XmlDocument doc)
        {
            var node = doc.CreateElement(SerializedObjectNodes.NodeRootName);

            var attributeNode = doc.CreateAttribute(SerializedObjectNodes.SerializerAttributeName,
                SerializedObjectNodes.ObjectSerializerNamespaceUri);
            // GetType() here is the parameterless object method, not the string overload further
            // down, so a derived serializer records its own full type name.
            attributeNode.Value = GetType().FullName;

            node.Attributes.Append(attributeNode);

            return node;
        }

        private void WriteTypeInformation(object o, XmlNode node)
        {
            var type = o.GetType();
            XmlDocument doc = node.OwnerDocument;
            XmlAttribute attributeOtype = doc.CreateAttribute(SerializedObjectNodes.TypeAttributeName, SerializedObjectNodes.ObjectSerializerNamespaceUri);
            // The assembly-qualified name lets the reader resolve the type even from another
            // assembly; it passes through the overridden GetType(string) on reading.
            attributeOtype.Value = type.AssemblyQualifiedName;

            //if the object is array, add array length
            if (type.IsArray) {
                var attributeCount = doc.CreateAttribute(arrayLength, SerializedObjectNodes.ObjectSerializerNamespaceUri);
                // For arrays the count is written first, e.g. a string[2] gets arrayLength "2"
                // followed by the type attribute.
                attributeCount.Value = ((Array)o).Length.ToString(SerializationCulture);
                node.Attributes.Append(attributeCount);
            }

            node.Attributes.Append(attributeOtype);
        }

        /// <summary>
        /// Writes enum values using their type converter.
        /// </summary>
        private bool WriteAttributesOnObject(object objectValue, XmlNode inodeCurrent)
        {
            // SerializeMainNode has already dropped nulls through ShouldBeSerialized, so this
            // check only matters for other callers.
            if (objectValue == null)
            {
                return false;
            }

            if (objectValue.GetType().IsEnum)
            {
                // Only enums are handled here, written as their converter text; every other object
                // returns false and the caller falls back to property-by-property writing.
                SerializeUsingConverter(objectValue, inodeCurrent);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Serializes the main node.
        /// </summary>
        /// <param name="o">The object to be serialized.</param>
        /// <param name="doc">The doc.</param>
        /// <returns></returns>
        private XmlNode SerializeMainNode(object o, XmlDocument doc)
        {
            // Null objects and types marked with IgnoreSerializationAttribute produce no node at
            // all; SerializeCollection skips such a null result.
            if (!ShouldBeSerialized(o))
            {
                return null;
            }

            var inodeCurrent = doc.CreateElement(SerializedObjectNodes.ObjectNodeName);

            WriteTypeInformation(o, inodeCurrent);

            bool isOverrideReadonlyConverterDummy;
            var isSerializedUsingConverter = TrySerializeUsingConverter(o, inodeCurrent, out isOverrideReadonlyConverterDummy);

            // Only a complete descriptor replaces the rest of the content; when it is incomplete
            // the recipe element stays in the node and the object's dictionary, collection or
            // property content follows it.
            if (isSerializedUsingConverter && isOverrideReadonlyConverterDummy)
            {
                // A complete recipe is enough to rebuild the object, so only the component's site
                // name is added.
                SerializeComponentSite(o, inodeCurrent);
            }
            else if (o is IDictionary)
            {
                // Dictionaries are tested before collections because IDictionary extends
                // ICollection; in the other order their entries would be written as plain items
                // without keys.
                SerializeDictionary(o, inodeCurrent);
            }
            else if (ObjectIsArray(o))
            {
                // Arrays and other collections share one writer; the array length attribute was
                // already added by WriteTypeInformation.
                SerializeCollection(o, inodeCurrent);
            }
            else if (ObjectIsCollection(o))
            {
                SerializeCollection(o, inodeCurrent);
            }
            else if (!WriteAttributesOnObject(o, inodeCurrent))
            {
                // Anything that is not a complete recipe, dictionary, array, collection or enum is
                // written property by property.
                SerializeComponentProperties(o, inodeCurrent);
            }

            // Events are appended last for every written object, whichever branch above produced
            // its content.
            SerializeComponentEvents(o, inodeCurrent, doc);

            return inodeCurrent;
        }

        private bool ShouldBeSerialized(object o)
        {
            if (o == null)
            {
                return false;
            }

            // Attributes are taken through TypeDescriptor, so attributes supplied by type
            // description providers count as well as those declared on the type.
            if (TypeDescriptor.GetAttributes(o.GetType()).Contains(IgnoreSerializationAttribute.Empty))
            {
                return false;
            }

            return true;
        }

        /// <returns>true if logic consumed the object, false otherwise</returns>
        private bool TrySerializeUsingConverter(object objectToSerialize, XmlNode childNode, out bool isOverrideReadonlyConverterDummy)
        {
            isOverrideReadonlyConverterDummy = false;

            // Types marked with OverrideInstanceDescriptorOnXmlSerialization never take this path,
            // even when their converter could produce a descriptor.
            var doNotUseScreenConverterInstanceDescriptor = objectToSerialize.GetType().GetCustomAttributes(typeof(OverrideInstanceDescriptorOnXmlSerialization), false).Any();

            if (doNotUseScreenConverterInstanceDescriptor)
            {
                return false;
            }

            var converter = TypeDescriptor.GetConverter(objectToSerialize);
            if (converter == null
                || !converter.CanConvertTo(typeof(InstanceDescriptor)))
            {
                // The converter must be able to produce an InstanceDescriptor; otherwise the
                // object is written through the other branches of SerializeMainNode.
                return false;
            }

            var descriptor = converter.ConvertTo(null, SerializationCulture, objectToSerialize, typeof(InstanceDescriptor)) as InstanceDescriptor;

            if (descriptor == null)
            {
                return false;
            }

            // Set before the member check, so the out value can be true while the method returns
            // false; SerializeMainNode only acts on it when the method also returned true.
            isOverrideReadonlyConverterDummy = descriptor.IsComplete;

            var memberInfo = descriptor.MemberInfo;
            if (memberInfo == null)
            {
                // Without a member nothing is written, because the reader could not tell which
                // constructor, method, property or field to use.
                return false;
            }

            var doc = childNode.OwnerDocument;

            XmlAttribute instructionAttribute;

            XmlElement instructionNode;

            XmlAttribute memberTypeAttribute;

            XmlAttribute declaringTypeAttribute;

            XmlAttribute memberNameAttribute;

            instructionNode = doc.CreateElement(InstanceDescriptor);
            // The recipe element is attached before its attributes are filled; the attributes are
            // appended in the order name, declaring type, member type, and their values are set
            // afterwards on the same attribute objects.
            childNode.AppendChild(instructionNode);

            //memberName
            memberNameAttribute = doc.CreateAttribute(SerializedObjectNodes.NameAttributeName);
            instructionNode.Attributes.Append(memberNameAttribute);

            //declaringType
            declaringTypeAttribute = doc.CreateAttribute(SerializedObjectNodes.DeclaringTypeAttribute);
            instructionNode.Attributes.Append(declaringTypeAttribute);

            //type
            memberTypeAttribute = doc.CreateAttribute(SerializedObjectNodes.TypeAttributeName);
            // The member kind is stored as its enum name, e.g. "Constructor" or "Method";
            // TryDeserializeWithInstanceDescriptor dispatches on it when reading.
            memberTypeAttribute.Value = memberInfo.MemberType.ToString();

            instructionNode.Attributes.Append(memberTypeAttribute);

            memberNameAttribute.Value = memberInfo.Name;

            declaringTypeAttribute.Value = memberInfo.DeclaringType.AssemblyQualifiedName;

            // Only constructors and methods carry arguments; for a property or field recipe the
            // element holds just the three attributes.
            if (memberInfo is MethodBase)
            {
                var parameters = ((MethodBase)memberInfo).GetParameters();

                int index = 0;

                foreach (var argument in descriptor.Arguments)
                {
                    // Arguments are paired with the member's parameters by position, one argument
                    // element per parameter.
                    var propertyName = parameters[index].Name;

                    // The first letter is upper-cased in the serialization culture, e.g. a
                    // parameter "fontSize" is stored as "FontSize", which also becomes the
                    // argument's key when the recipe is read back.
                    propertyName = propertyName.Substring(0, 1).ToUpper(SerializationCulture) + propertyName.Substring(1);

                    XmlElement logicArgumentNode = doc.CreateElement(SerializedObjectNodes.InstanceDescriptorParameterName);

                    instructionAttribute = doc.CreateAttribute(SerializedObjectNodes.NameAttributeName);

                    instructionAttribute.Value = propertyName;

                    instructionNode.AppendChild(logicArgumentNode);

                    logicArgumentNode.Attributes.Append(instructionAttribute);

                    // The argument content is written only after its element and name attribute
                    // are attached, so SerializeInstanceDescriptorArgument can use the element's
                    // owner document.
                    SerializeInstanceDescriptorArgument(argument, propertyName, logicArgumentNode);

                    index++;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes one argument of an instance descriptor.
        /// </summary>
        private void SerializeInstanceDescriptorArgument(object argument, string argumentName, XmlNode argumentNode)
        {
            var doc = argumentNode.OwnerDocument;

            if (argument == null)
            {
                // A null argument is marked by an empty DataItem attribute and gets no child
                // element.
                XmlAttribute nullAttribute = doc.CreateAttribute(SerializedObjectNodes.DataItemAttributeName);
                argumentNode.Attributes.Append(nullAttribute);
                return;
            }

            // Only for the parameter stored as "Name" is a DataItemProxy written as its full name
            // in an attribute instead of as a nested object.
            if (argument is DataItemProxy dataItemProxy && argumentName == "Name")
            {
                XmlAttribute dataItemNameAttribute;
                dataItemNameAttribute = doc.CreateAttribute(SerializedObjectNodes.DataItemAttributeName);
                argumentNode.Attributes.Append(dataItemNameAttribute);
                dataItemNameAttribute.Value = dataItemProxy.FullName;
                return;
            }

            // Any other argument becomes a full nested object node, which may itself hold a
            // recipe, so argument trees are written recursively.
            XmlNode subNode = SerializeMainNode(argument, doc);
            argumentNode.AppendChild(subNode);
        }

        private void SerializeUsingConverter(object objectToSerialize, XmlNode node)
        {
            var converter = TypeDescriptor.GetConverter(objectToSerialize);
            // The converter is looked up from the instance, so converters supplied per instance
            // through TypeDescriptor are used too.
            WriteConverterAttribute(objectToSerialize, node, converter);
        }

        private void WriteConverterAttribute(object objectToSerialize, XmlNode node, TypeConverter converter)
        {
            XmlAttribute dataConverterAttribute = node.OwnerDocument.CreateAttribute(SerializedObjectNodes.ConverterAttributeName);
            node.Attributes.Append(dataConverterAttribute);
            // The converter's text in the serialization culture is stored, e.g. an enum value is
            // written as its converter's string for that value.
            dataConverterAttribute.InnerText = converter.ConvertToString(null, SerializationCulture, objectToSerialize);
        }

        /// <summary>
        /// Serializes a single property of a component.
        /// </summary>
        private void SerializeProperty(object component, XmlNode node, PropertyDescriptor propertyDescriptor)
        {
            // Read-only properties are skipped unless they are collections or dictionaries, whose
            // existing instance is filled in place on reading without being assigned.
            if (propertyDescriptor.IsReadOnly
                && !IsCollectionProperty(propertyDescriptor)
                && !IsDictionaryProperty(propertyDescriptor))
            {
                return;
            }

            var value = propertyDescriptor.GetValue(component);
            // Null values are never written, so on reading the property keeps whatever value the
            // new instance starts with.
            if (value == null)
            {
                return;
            }

            if (IsSiteProperty(propertyDescriptor))
            {
                // For a site property only the site's name is stored, as an attribute on the
                // owning object's node, not under the property's name.
                SerializeSite(propertyDescriptor, value, node);
                return;
            }

            // Dictionaries, arrays and collections are tested in this order because dictionaries
            // and arrays are also collections and each needs its own element layout.
            if (IsDictionaryProperty(propertyDescriptor))
            {
                SerializeDictionary(propertyDescriptor, value, node);
                return;
            }

            if (IsArrayProperty(propertyDescriptor))
            {
                SerializeArray(propertyDescriptor, value, node);
                return;
            }

            if (IsCollectionProperty(propertyDescriptor))
            {
                SerializeCollection(propertyDescriptor, value, node);
                return;
            }

            // ShouldSerializeValue only gates plain values; non-null dictionaries, arrays and
            // collections are always passed on and only dropped later when they end up with no
            // items.
            if (ShouldSerializeProperty(propertyDescriptor, component))
            {
                SerializePropertyValue(propertyDescriptor, value, node);
            }
        }

        /// <summary>
        /// Serializes each property of a component, as the reader (ReadProperties) finds them again: a primitive
        /// or a string is written as its value.
        /// </summary>
        private void SerializeComponentProperties(object component, XmlNode node)
        {
            // Primitives and strings are written as converter text, because walking their
            // properties would not describe their value.
            if (component.GetType().IsPrimitive || component is string)
            {
                SerializeUsingConverter(component, node);
                return;
            }

            // Each property is handled on its own, so one skipped or empty property does not
            // affect the others.
            foreach (PropertyDescriptor propertyDescriptor in GetPropertyDescriptors(component))
            {
                SerializeProperty(component, node, propertyDescriptor);
            }
        }

        private bool ShouldSerializeProperty(PropertyDescriptor propertyDescriptor, object component)
        {
            // PropertyDescriptor decides through the usual designer rules, such as a
            // DefaultValueAttribute or a ShouldSerialize method, so properties at their default
            // value are left out.
            return propertyDescriptor.ShouldSerializeValue(component);
        }

        private void SerializePropertyValue(PropertyDescriptor propertyDescriptor, object value, XmlNode node)
        {
            XmlNode propertyNode = null;
            XmlDocument doc = node.OwnerDocument;
            TypeConverter converter = null;
            converter = GetPropertyConverter(propertyDescriptor);

            // A value whose converter reads and writes strings becomes an attribute named after
            // the property, e.g. a Width of 10 gives Width="10"; ReadProperty applies the same
            // test to pick the same form.
            if (IsConverterSupports(converter, typeof(string)))
            {
                propertyNode = doc.CreateAttribute(propertyDescriptor.Name);
                node.Attributes.Append((XmlAttribute)propertyNode);
                propertyNode.InnerText = (string)converter.ConvertTo(null, SerializationCulture, value, typeof(string));
                return;
            }

            // Otherwise a child element named after the property wraps one full object node;
            // ReadProperty reads back only that first child.
            propertyNode = doc.CreateElement(propertyDescriptor.Name);
            propertyNode.AppendChild(SerializeMainNode(value, doc));
            node.AppendChild(propertyNode);
        }

        private bool IsSiteProperty(PropertyDescriptor propertyDescriptor)
        {
            // The property's declared type decides, not the runtime type of its current value.
            return typeof(ISite).IsAssignableFrom(propertyDescriptor.PropertyType);
        }

        private void SerializeSite(PropertyDescriptor propertyDescriptor, object value, XmlNode node)
        {
            XmlAttribute nameAttribute = node.OwnerDocument.CreateAttribute(SerializedObjectNodes.NameAttributeName, SerializedObjectNodes.ObjectSerializerNamespaceUri);
            node.Attributes.Append(nameAttribute);
            // The name attribute is placed in the serializer namespace, so it cannot collide with
            // a plain attribute written for a property of the same name.
            nameAttribute.Value = ((ISite)value).Name;
        }

        private void SerializeComponentSite(object objectToSerialize, XmlNode node)
        {
            var sitePropertyDescriptor = TypeDescriptor.GetProperties(objectToSerialize)["Site"];
            // The property is looked up by the name "Site" and must be of an ISite type; objects
            // without one add nothing.
            if (sitePropertyDescriptor == null || !IsSiteProperty(sitePropertyDescriptor))
            {
                return;
            }

            var site = sitePropertyDescriptor.GetValue(objectToSerialize);
            if (site == null)
            {
                // An unsited component adds no name attribute.
                return;
            }

            SerializeSite(sitePropertyDescriptor, site, node);
        }

        #endregion

        /// <summary>
        /// load events into component of a root object, and find hooked up events
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="node"></param>
        private void LoadComponentEvents(object obj, XmlNode node)
        {
            // Without the script event service found at construction no events are loaded, just as
            // none are written.
            if (scriptEventService == null)
            {
                return;
            }

            // The query is built from the events element name and the event element name that
            // SerializeComponentEvents writes.
            String queryString = String.Format(SerializedObjectNodes.ObjectNodeSinkEventsQuery,
                                                    SerializedObjectNodes.ObjectNodeEventsName,
                                                    SerializedObjectNodes.ObjectEventNoteName);

            IEnumerator iterator = node.SelectNodes(queryString).GetEnumerator();
            while (iterator.MoveNext()) {
                XmlElement logicElement = iterator.Current as XmlElement;
                if (logicElement == null) {
                    // Non-element results of the query are skipped.
                    continue;
                }

                String eventName, handlerName;
                eventName = logicElement.GetAttribute(SerializedObjectNodes.EventNameAttribue);
                handlerName = logicElement.GetAttribute(SerializedObjectNodes.HandlerNameAttribute);

                // Each stored event name and handler name is handed to the service to hook the
                // handler up on the freshly read object.
                scriptEventService.HookupEvent(obj, eventName, handlerName);
            }
        }

        /// <summary>
        /// save the events that are used by components in a root object
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="node"></param>
        private void SerializeComponentEvents(object obj, XmlNode node, XmlDocument doc)
        {
            if (scriptEventService == null)
            {
                return;
            }

            var events = scriptEventService.GetHookedUpEvents(obj);
            // An object with no hooked-up events gets no empty events element.
            if (events.Count == 0)
            {
                return;
            }

            XmlElement eventsNode = doc.CreateElement(SerializedObjectNodes.ObjectNodeEventsName);
            node.AppendChild(eventsNode);

            foreach (EventDescriptor eventDescriptor in events) {
                XmlElement logicElement = doc.CreateElement(SerializedObjectNodes.ObjectEventNoteName);
                logicElement.SetAttribute(SerializedObjectNodes.EventNameAttribue, eventDescriptor.Name);

                // The handler name is asked from the service for each event, so the stored pair
                // matches what LoadComponentEvents hooks up again.
                string handlerContent = scriptEventService.GetEventHandlerName(obj, eventDescriptor);
                logicElement.SetAttribute(SerializedObjectNodes.HandlerNameAttribute, handlerContent);

                eventsNode.AppendChild(logicElement);
            }
        }

        private void SerializeDictionary(PropertyDescriptor propertyDescriptor, object value, XmlNode childNode)
        {
            var objectNode = childNode.OwnerDocument.CreateElement(propertyDescriptor.Name);
            SerializeDictionary(value, objectNode);
            // The wrapper named after the property is attached only when at least one entry was
            // written, so an empty dictionary leaves no element behind.
            if (objectNode.ChildNodes.Count > 0)
            {
                childNode.AppendChild(objectNode);
            }
        }

        private void SerializeDictionary(object o, XmlNode node)
        {
            // A value that is not an IDictionary writes nothing.
            if (!(o is IDictionary iDictionary))
            {
                return;
            }

            var doc = node.OwnerDocument;
            foreach (var key in iDictionary.Keys) {
                object valueObject = iDictionary[key];
                // An entry whose value is not written (a null value) is left out whole: a key
                // without its value could not be read back.
                if (!ShouldBeSerialized(valueObject))
                {
                    continue;
                }

                XmlNode objectDictionaryNode, objectKeyNode, subNode;

                // add first logic element for each logic element in a dictionary list
                objectDictionaryNode = doc.CreateElement(SerializedObjectNodes.DictionaryObjectName);
                node.AppendChild(objectDictionaryNode);

                // add key element
                objectKeyNode = doc.CreateElement(SerializedObjectNodes.DictionaryKeyName);
                objectDictionaryNode.AppendChild(objectKeyNode);

                // add object for key
                subNode = SerializeMainNode(key, doc);
                objectKeyNode.AppendChild(subNode);

                // add object element
                XmlNode objectValueNode = doc.CreateElement(SerializedObjectNodes.DictionaryValueName);
                objectDictionaryNode.AppendChild(objectValueNode);

                // add object for value
                subNode = SerializeMainNode(valueObject, doc);
                objectValueNode.AppendChild(subNode);
            }
        }

        private void SerializeArray(PropertyDescriptor propertyDescriptor, object value, XmlNode childNode)
        {
            XmlDocument doc = childNode.OwnerDocument;

            var arrayNode = doc.CreateElement(propertyDescriptor.Name);

            var attributeArrayLength = doc.CreateAttribute(arrayLength, SerializedObjectNodes.ObjectSerializerNamespaceUri);
            // The count is taken before any item is written, so items that produce no node do not
            // change it; e.g. an array of three items with one null gives arrayLength "3" but two
            // child nodes.
            attributeArrayLength.Value = ((Array)value).Length.ToString(SerializationCulture);
            arrayNode.Attributes.Append(attributeArrayLength);

            SerializeCollection(value, arrayNode);
            // Attributes are not child nodes, so an empty array, which carries only arrayLength
            // "0", is dropped entirely.
            if (arrayNode.ChildNodes.Count > 0)
            {
                childNode.AppendChild(arrayNode);
            }
        }

        private void SerializeCollection(PropertyDescriptor propertyDescriptor, object value, XmlNode childNode)
        {
            var collectionNode = childNode.OwnerDocument.CreateElement(propertyDescriptor.Name);

            SerializeCollection(value, collectionNode);
            // As with arrays and dictionaries, a collection that produced no item nodes leaves no
            // element.
            if (collectionNode.ChildNodes.Count > 0)
            {
                childNode.AppendChild(collectionNode);
            }
        }

        private void SerializeCollection(object instance, XmlNode node)
        {
            XmlDocument doc = node.OwnerDocument;

            ICollection iCollection = instance as ICollection;
            // Only ICollection values are enumerated; anything else writes no items.
            if (iCollection == null)
            {
                return;
            }

            var enumerator = iCollection.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var subNode = SerializeMainNode(enumerator.Current, doc);
                // Items that are null or of an ignored type produce no node and are skipped, so
                // the read-back collection can be shorter than the original.
                if (subNode != null)
                {
                    node.AppendChild(subNode);
                }
            }
        }

        private static TypeConverter GetPropertyConverter(PropertyDescriptor propertyDescriptor)
        {
            if (typeof(Enum).IsAssignableFrom(propertyDescriptor.PropertyType))
            {
                // Enum properties get a fresh EnumConverter for the declared type instead of the
                // property's converter; ReadProperty calls this same method, so writing and
                // reading use the same converter.
                return new EnumConverter(propertyDescriptor.PropertyType);
            }

            return propertyDescriptor.Converter;
        }

        #region Specific Objects Use Case
        private bool IsConverterSupports(TypeConverter converter, Type type)
        {
            if (converter.CanConvertFrom(type))
            {
                // Both directions are required: a value written as a string attribute must also be
                // readable from that string.
                return converter.CanConvertTo(type);
            }

            return false;
        }
        #endregion Specific Objects Use Case Ends

        /// <summary>
        /// Resolves a type by its full name.
        /// </summary>
        /// <param name="typeFullName"></param>
        protected override Type GetType(string typeFullName)
        {
            var typeService = ServiceContainerCF.GetServiceSafe<ITypeResolutionService>();
            if (typeService != null)
            {
                // When a type resolution service is registered its answer is final, null included;
                // the TypeHelper lookups are used only when there is no service.
                return typeService.GetType(typeFullName);
            }

            // FindType is tried first and GetTypeByFullname only when it returns null.
            var type = TypeHelper.FindType(typeFullName) ??
                       TypeHelper.GetTypeByFullname(typeFullName);
            return type;
        }

        #region Reading

        /// <summary>
        /// reads the object and handles some things that are only necessary to be done for the root object
        /// </summary>
        /// <param name="node"></param>
        /// <param name="existingObject"></param>
        /// <returns></returns>
        protected override object ReadObject(XmlNode node, object existingObject)
        {
            // The inherited reader builds and fills the object; events are hooked up afterwards so
            // handlers attach to the finished instance.
            object createdObject = base.ReadObject(node, existingObject);

            LoadComponentEvents(createdObject, node);

            if (createdObject is IComponent)
            {
                // The creator is notified only for components, and only after their events are
                // hooked up.
                componentCreator.FireComponentCreated((IComponent)createdObject);
            }

            return createdObject;
        }

        protected override object ReadPrimitiveType(string primitiveValue, Type objectType)
        {
            var converter = TypeDescriptor.GetConverter(objectType);

            try {
                // The first attempt always uses the serialization culture, the same culture used
                // for writing.
                return converter.ConvertFromString(null, SerializationCulture, primitiveValue);
            } catch (Exception exception) {
                Log.Error(
                    string.Format(
                        @"Cannot convert value '{0}' to type '{1}' with standard converter.",
                        primitiveValue,
                        objectType.Name),
                    exception);

                // After any conversion failure the error is logged and the fallback-culture helper
                // is tried before giving up.
                if (TryWithFallbackCultures(_ => converter.ConvertFromString(null, _, primitiveValue), out var result)) {
                    return result;
                }

                // The final failure is a FormatException that keeps the first conversion error as
                // its inner exception.
                throw new FormatException(
                    string.Format(
                        @"Cannot convert value '{0}' to type '{1}'",
                        primitiveValue,
                        objectType.Name),
                    exception);
            }
        }

        /// <summary>
        /// Read property values back
        /// one way is to use type converter, the other way is to recursively read child elements.
        /// </summary>
        protected override void ReadProperty(ref object createdObject, XmlNode propertyNode, PropertyDescriptor propertyDescriptor)
        {
            //Is this a value type? fetch string value using converter then.
            var converter = GetPropertyConverter(propertyDescriptor);

            // The same order as in SerializeProperty is kept: dictionary, array and collection
            // properties are recognised before any string conversion is tried.
            if (IsDictionaryProperty(propertyDescriptor)) {
                ReadDictionaryProperty(ref createdObject, propertyNode, propertyDescriptor);
                return;
            }

            if (IsArrayProperty(propertyDescriptor)) {
                ReadArrayProperty(ref createdObject, propertyNode, propertyDescriptor);
                return;
            }

            if (IsCollectionProperty(propertyDescriptor)) {
                ReadCollectionProperty(ref createdObject, propertyNode, propertyDescriptor);
                return;
            }
            #region Specially allow string type property to be deserialized
            // This is the same round-trip test SerializePropertyValue uses to choose between an
            // attribute and a child element.
            bool isConvertableToString = IsConverterSupports(converter, typeof(string));

            if (isConvertableToString) {
                object value = converter.ConvertFromString(null, SerializationCulture, propertyNode.InnerText);
                // A null conversion result leaves the property at its current value.
                if (value != null) {
                    try {
                        // When the creator allows name changes, the stored QualifiedName and
                        // Capacity values are not applied and the new object keeps its own.
                        if (componentCreator.AllowChangeName) {
                            if (IsQualifiedNameProperty(propertyNode)) {
                                return;
                            }

                            if (IsCapacityProperty(propertyNode)) {
                                return;
                            }
                        }

                        // A setter that rejects the value with an ArgumentException is only logged
                        // as a warning, so reading goes on with the next property; other
                        // exceptions propagate.
                        propertyDescriptor.SetValue(createdObject, value);
                    } catch (ArgumentException ex)
                    {
                        Log.Warn(String.Format("There was an error while deserializing the property: value={0}, propertyName={1}", value, propertyDescriptor.Name), ex);
                    }
                }
                // String-convertible properties never fall through to child-element reading, even
                // when the converted value was null.
                return;
            }
            #endregion Specially allow string type property to be deserialized Ends 

            //if it is composed object then read child elements
            if (propertyNode.HasChildNodes) {
                object propertyObject = null;
                // For a read-only property the current instance is passed on as the existing
                // object, so ReadObject can fill it instead of creating a new one.
                if (propertyDescriptor.IsReadOnly) {
                    propertyObject = propertyDescriptor.GetValue(createdObject);
                }

                // Only the first child is read, matching the single object node
                // SerializePropertyValue writes under the property element.
                object propertyValue = ReadObject(propertyNode.ChildNodes[0], propertyObject);
                // A null result leaves the property unchanged.
                if (propertyValue != null) {
                    propertyDescriptor.SetValue(createdObject, propertyValue);
                }
            }
        }

        private bool IsQualifiedNameProperty(XmlNode propertyNode)
        {
            return propertyNode.Name == SerializedObjectNodes.DataItemNameAttributeName;
        }

        private bool IsCapacityProperty(XmlNode propertyNode)
        {
            return propertyNode.Name == SerializedObjectNodes.CapacityAttributeName;
        }

        private void ReadArrayProperty(ref object createdObject, XmlNode propertyNode, PropertyDescriptor propertyDescriptor)
        {
            // The array instance is obtained through GetArrayObject before any items are read.
            var arrayInstance = GetArrayObject(ref createdObject, propertyNode, propertyDescriptor);

            BeginInitialize(arrayInstance);
            try {
                ReadArray(arrayInstance, propertyNode);
                // Unlike collections and dictionaries, the filled array is assigned to the
                // property, since it is a new instance.
                propertyDescriptor.SetValue(createdObject, arrayInstance);
            } finally {
                // EndInitialize sits in finally, so it pairs with BeginInitialize even when
                // reading an item or assigning the array fails.
                EndInitialize(arrayInstance);
            }
        }

        private void ReadCollectionProperty(ref object createdObject, XmlNode propertyNode, PropertyDescriptor propertyDescriptor)
        {
            var collectionInstance = GetCollectionObject(ref createdObject, propertyNode, propertyDescriptor);

            BeginInitialize(collectionInstance);
            try {
                // The collection is filled in place and never assigned back, which is why
                // read-only collection properties are still written by SerializeProperty.
                ReadCollection(collectionInstance, propertyNode);
            } finally {
                EndInitialize(collectionInstance);
            }
        }

        private void ReadDictionaryProperty(ref object createdObject, XmlNode propertyNode, PropertyDescriptor propertyDescriptor)
        {
            var collectionInstance = GetCollectionObject(ref createdObject, propertyNode, propertyDescriptor);

            BeginInitialize(collectionInstance);
            try {
                // Dictionaries are filled in place like collections, inside the same
                // initialization bracket.
                ReadDictionary(collectionInstance, propertyNode);
            } finally {
                EndInitialize(collectionInstance);
            }
        }

        #endregion

        #region Wrapping InstanceDetails

        /// <summary>
        /// converts the xml node to an object
        /// </summary>
        /// <param name="propertyNode"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected override object TryDeserializeWithInstanceDescriptor(XmlNode propertyNode, Type type)
        {
            if (propertyNode == null)
            {
                // Every null return from this method means the object was not built from a recipe,
                // and the caller goes on without one.
                return null;
            }

            var firstChildNode = propertyNode.FirstChild;
            if (firstChildNode == null || firstChildNode.Name != InstanceDescriptor)
            {
                return null;
            }

            var converter = TypeDescriptor.GetConverter(type);
            if (converter == null
                || !converter.CanConvertTo(typeof(InstanceDescriptor)))
            {
                // The target type's converter must itself deal in instance descriptors, otherwise
                // a stored recipe is not used.
                return null;
            }

            var arguments = new Dictionary<string, object>();
            // Each child element of the recipe is one argument keyed by its name attribute; two
            // arguments with the same name make Dictionary.Add throw an ArgumentException.
            foreach (var el in firstChildNode.ChildNodes.OfType<XmlElement>())
            {
                object argument = null;

                var name = el.Attributes[SerializedObjectNodes.NameAttributeName].Value;
                // Without a type attribute the argument is read as a nested object from the
                // element's first child; with neither, the recipe is rejected with an
                // InvalidDataException.
                if (el.Attributes[SerializedObjectNodes.TypeAttributeName] == null)
                {
                    if (el.HasChildNodes)
                    {
                        argument = ReadObject(el.FirstChild, null);
                    }
                    else
                    {
                        throw new InvalidDataException(
                            @"Cannot deserialize Instance Descriptor. Missing Type information.");
                    }
                }
                else
                {
                    var typeInfo = el.Attributes[SerializedObjectNodes.TypeAttributeName].Value;
                    // With a type attribute present, that attribute's text itself becomes the
                    // argument value, as a string.
                    argument = typeInfo;

                    // For the argument named "Name" with non-empty text, the text is resolved to a
                    // realtime data-item proxy, and when none is found the whole recipe yields
                    // null.
                    if (name == "Name" && !string.IsNullOrEmpty(typeInfo))
                    {
                        argument = DataItemProxyFactory.Instance.GetRealtimeProxy(typeInfo);
                        if (argument == null)
                        {
                            return null;
                        }
                    }
                }

                arguments.Add(name, argument);
            }

            // Member kind, declaring type and member name are read with Constructor, the requested
            // type and an empty name passed as defaults.
            var memberType = firstChildNode.TryParseAttribute(SerializedObjectNodes.TypeAttributeName, MemberTypes.Constructor);
            var declaringType = firstChildNode.TryParseAttribute(SerializedObjectNodes.DeclaringTypeAttribute, type);
            object result = null;
            var memberName = firstChildNode.TryParseAttribute(SerializedObjectNodes.NameAttributeName, string.Empty);

            // The converter's own CreateInstance, fed with the named arguments, gets the first
            // chance; member-based construction runs only when it is not supported or returns
            // null.
            if (converter.GetCreateInstanceSupported())
            {
                result = converter.CreateInstance(arguments);
            }

            if (result != null)
            {
                return result;
            }

            if (memberType == MemberTypes.Constructor)
            {
                // The argument values are passed in the dictionary's enumeration order and matched
                // to a constructor by their runtime types.
                result = CreateInstanceUsingConstructor(type, arguments.Values.ToArray());
            }
            else if (memberType == MemberTypes.Method)
            {
                var argumentValues = arguments.Values.ToArray();
                // Only a public static method found for the arguments' runtime types and returning
                // something assignable to the requested type is invoked.
                var methodInfo = declaringType.GetMethod(memberName, BindingFlags.Public | BindingFlags.Static, null, argumentValues.Select(_ => _.GetType()).ToArray(), null);
                if (methodInfo != null && type.IsAssignableFrom(methodInfo.ReturnType))
                {
                    result = CreateInstanceUsingMethod(declaringType, memberName, argumentValues);
                }
            }
            else if (memberType == MemberTypes.Property)
            {
                // A public static property is used only when its type is assignable to the
                // requested type.
                var propInfo = declaringType.GetProperty(memberName, BindingFlags.Public | BindingFlags.Static);
                if (propInfo != null && type.IsAssignableFrom(propInfo.PropertyType))
                {
                    result = CreateInstanceUsingProperty(declaringType, memberName);
                }
            }
            else if (memberType == MemberTypes.Field)
            {
                // A public static field is used only when its type is assignable to the requested
                // type.
                var fieldInfo = declaringType.GetField(memberName, BindingFlags.Public | BindingFlags.Static);
                if (fieldInfo != null && type.IsAssignableFrom(fieldInfo.FieldType))
                {
                    result = this.CreateInstanceUsingField(declaringType, memberName);
                }
            }

            // Null when no member of the stored kind could be matched, which again tells the
            // caller that no recipe applied.
            return result;
        }

        private object CreateInstanceUsingField(Type dataType, string fieldName)
        {
            var fieldInfo = dataType.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);

            if (fieldInfo == null)
            {
                return null;
            }

            // Static fields are read with a null target.
            return fieldInfo.GetValue(null);
        }

        private object CreateInstanceUsingProperty(Type dataType, string propertyName)
        {
            var propInfo = dataType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Static);

            if (propInfo == null)
            {
                return null;
            }

            // Static properties are read with a null target and no index arguments.
            return propInfo.GetValue(null, null);
        }

        private object CreateInstanceUsingMethod(Type dataType, string methodName, params object[] args)
        {
            var methodInfo = dataType.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static, null, args.Select(_ => _.GetType()).ToArray(), null);

            if (methodInfo == null)
            {
                return null;
            }

            // The method is looked up again by the arguments' runtime types and invoked statically
            // with them.
            return methodInfo.Invoke(null, args);
        }

        private object CreateInstanceUsingConstructor(Type dataType, params object[] args)
        {
            // The constructor is chosen by the runtime types of the argument values, in the order
            // they are passed.
            var constructorInfo = dataType.GetConstructor(args.Select(_ => _.GetType()).ToArray());

            if (constructorInfo == null)
            {
                return null;
            }

            return constructorInfo.Invoke(args);
        }
        #endregion

        private void SetUpDesignerDependentStuff()
        {
            var designerHost = componentCreator.DesignerHost;
            if (designerHost == null)
            {
                // Without a designer host scriptEventService stays null, so events are neither
                // written nor loaded.
                return;
            }

            // The event service comes from the designer host's services and is kept for the event
            // writing in SerializeComponentEvents and the loading in LoadComponentEvents.
            scriptEventService = componentCreator.DesignerHost.GetService(typeof(IScriptEventService)) as IScriptEventService;
            if (scriptEventService == null)
            {
                return;
            }

            _ = componentCreator.DesignerHost.GetService(typeof(IEventBindingService)) as IEventBindingService;
        }
        /// <summary>
        /// Key of the initialization value that hands the additional files of pasted XAML to the
        /// deserialization.
        /// </summary>
        public const string AdditionalFilesHintPath = "AdditionalFilesHintPath";
    }
}
