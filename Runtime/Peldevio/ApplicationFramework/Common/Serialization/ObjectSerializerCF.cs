/*
 * Rebuilds object graphs from an XML format whose root element is "o": each object node names its
 * CLR type in a "type" attribute, and either carries a scalar in a "value" attribute or lists
 * properties as attributes and child elements matched by name. DeseralizeFile and DeseralizeString
 * load an XmlDocument, then ReadObject creates the instance, brackets it with
 * ISupportInitialize.BeginInit/EndInit, and dispatches to dictionary, array, collection or
 * property reading. Those readers recurse back into ReadObject through TryParseNode for nested
 * items. Scalars are converted with the invariant culture, and the integer path retries with the
 * current culture and then a lazily built comma-decimal culture cached per instance. Virtual hooks
 * let subclasses change type lookup, instance creation and the array and collection tests.
 */
namespace Peldevio.ApplicationFramework.Common.Serialization
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using log4net;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools;

    public class ObjectSerializerCF : IObjectDeserializer
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ObjectSerializerCF));
        /// <summary>
        /// Set to the invariant culture in the constructor; used by ReadPrimitiveType and by the
        /// first integer parse attempt in ReadObject(string, Type).
        /// </summary>
        private readonly CultureInfo serializationCulture;
        /// <summary>
        /// Stays null until FallbackCultures is first read, then holds the materialised list for
        /// the life of the instance.
        /// </summary>
        private IList<CultureInfo> fallbackCultures;

        protected CultureInfo SerializationCulture
        {
            get
            {
                return this.serializationCulture;
            }
        }

        public ObjectSerializerCF()
        {
            this.serializationCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// The whole file is loaded into a DOM before anything is built; IO and XML errors from
        /// loading reach the caller unchanged.
        /// </summary>
        public virtual object DeseralizeFile(string filePath)
        {
            var xmlDocument = this.ReadFromFile(filePath);
            return this.DeseralizeObject(xmlDocument);
        }

        public object DeseralizeString(string str)
        {
            var xmlDocument = this.ReadFromString(str);
            return this.DeseralizeObject(xmlDocument);
        }

        protected virtual XmlDocument ReadFromString(string objectString)
        {
            var xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the text are not fetched
            // while parsing.
            xmlDoc.XmlResolver = null;
            // Assigning InnerXml parses the string; malformed XML throws XmlException here.
            xmlDoc.InnerXml = objectString;
            return xmlDoc;
        }

        protected object DeseralizeObject(XmlDocument xmlDocument)
        {
            var rootNode = (XmlNode)xmlDocument.DocumentElement;
            // A missing root or a root not named "o" is rejected before any object is created.
            if (rootNode == null || rootNode.Name != "o")
            {
                throw new FormatException("Root node found to be null after loading from xml");
            }

            // Only the root's first child node is deserialized; any later siblings are ignored.
            return this.ReadObject(rootNode.ChildNodes[0], null);
        }

        protected XmlDocument ReadFromFile(string fileName)
        {
            var document = new XmlDocument();
            document.XmlResolver = null;
            // The reader is disposed once Load returns, so the file is not held open during
            // deserialization.
            using (var sr = new StreamReader(fileName))
            {
                document.Load(sr);
            }

            return document;
        }

        private IEnumerable<CultureInfo> FallbackCultures
        {
            get
            {
                // CreateFallbackCultures is an iterator, so ToList runs it once and builds both
                // cultures; later reads reuse the cached list.
                if (this.fallbackCultures == null)
                {
                    this.fallbackCultures = this.CreateFallbackCultures().ToList();
                }

                return this.fallbackCultures;
            }
        }

        /// <summary>
        /// Yields the current culture first, then a writable clone of the invariant culture
        /// (InvariantCulture itself is read-only) switched to comma decimals and dot grouping, so
        /// under the second culture "1.234,5" reads as 1234.5 where invariant would reject it.
        /// </summary>
        protected IEnumerable<CultureInfo> CreateFallbackCultures()
        {
            yield return CultureInfo.CurrentCulture;

            var culture = CultureInfo.InvariantCulture.Clone() as CultureInfo;

            var format = culture.DateTimeFormat;
            format.AMDesignator = string.Empty;
            format.CalendarWeekRule = System.Globalization.CalendarWeekRule.FirstFourDayWeek;
            format.DateSeparator = ".";
            format.FirstDayOfWeek = DayOfWeek.Monday;
            format.FullDateTimePattern = "dd. MMMM yyyy HH:mm:ss";
            format.LongDatePattern = "dd. MMMM yyyy";
            format.LongTimePattern = "HH:mm:ss";
            format.MonthDayPattern = "dd. MMMM";
            format.PMDesignator = string.Empty;
            format.ShortDatePattern = "dd.MM.yyyy";
            format.ShortTimePattern = "HH:mm";
            format.YearMonthPattern = "MMMM yyyy";

            var numberFormat = culture.NumberFormat;
            numberFormat.CurrencyDecimalSeparator = ",";
            numberFormat.CurrencyGroupSeparator = ".";
            numberFormat.CurrencyNegativePattern = 8; // "-n $"
            numberFormat.CurrencyPositivePattern = 3; // "n $"
            numberFormat.CurrencySymbol = "€";
            numberFormat.NegativeInfinitySymbol = "-∞";
            numberFormat.NumberDecimalSeparator = ",";
            numberFormat.NumberGroupSeparator = ".";
            numberFormat.PercentDecimalSeparator = ",";
            numberFormat.PercentGroupSeparator = ".";
            numberFormat.PositiveInfinitySymbol = "∞";

            yield return culture;
        }

        protected virtual bool ObjectIsArray(object value)
        {
            return value.GetType().IsArray;
        }

        /// <summary>
        /// ReadObject treats an object as a collection only if it is an IList, while
        /// IsCollectionProperty accepts any property typed as ICollection.
        /// </summary>
        protected virtual bool ObjectIsCollection(object value)
        {
            return value is IList;
        }

        protected virtual bool IsArrayProperty(PropertyDescriptor prop)
        {
            return prop.PropertyType.IsArray;
        }

        protected virtual bool IsCollectionProperty(PropertyDescriptor prop)
        {
            return typeof(ICollection).IsAssignableFrom(prop.PropertyType);
        }

        protected virtual bool IsDictionaryProperty(PropertyDescriptor prop)
        {
            return typeof(IDictionary).IsAssignableFrom(prop.PropertyType);
        }

        /// <summary>
        /// The single-argument Type.GetType returns null rather than throwing when the name cannot
        /// be resolved; types outside mscorlib and the calling assembly need an assembly-qualified
        /// name.
        /// </summary>
        protected virtual Type GetType(string typeFullName)
        {
            return System.Type.GetType(typeFullName);
        }

        /// <summary>
        /// Objects that do not implement ISupportInitialize are left alone, so every created object
        /// can be passed through here.
        /// </summary>
        protected static void BeginInitialize(object obj)
        {
            var supportsInitialize = obj as ISupportInitialize;
            if (supportsInitialize == null)
            {
                return;
            }

            supportsInitialize.BeginInit();
        }

        protected static void EndInitialize(object obj)
        {
            var supportsInitialize = obj as ISupportInitialize;
            if (supportsInitialize == null)
            {
                return;
            }

            supportsInitialize.EndInit();
        }

        /// <summary>
        /// When existingObject is null the node decides the object; CreateObject returns null for
        /// unsupported nodes, unresolvable types and failed creation of empty nodes, and that null
        /// ends the read. Scalars from a "value" attribute come back already converted and still go
        /// through the dispatch below.
        /// </summary>
        protected virtual object ReadObject(XmlNode node, object existingObject)
        {
            if (existingObject == null)
            {
                object obj = this.CreateObject(node);
                if (obj == null)
                {
                    return null;
                }

                BeginInitialize(obj);
                existingObject = obj;
            }

            // The dictionary test comes first, so a type that is both IDictionary and IList is
            // read as a dictionary; arrays are tested before IList because arrays implement IList
            // but must be filled by index, not through Add.
            if (existingObject is IDictionary)
            {
                this.ReadDictionary(existingObject, node);
            }
            else if (this.ObjectIsArray(existingObject))
            {
                this.ReadArray(existingObject, node);
            }
            else if (this.ObjectIsCollection(existingObject))
            {
                this.ReadCollection(existingObject, node);
            }
            else
            {
                // Passed by ref because ReadProperties replaces a primitive or string with a
                // freshly converted value.
                this.ReadProperties(ref existingObject, node);
            }

            EndInitialize(existingObject);
            return existingObject;
        }

        private static string GetTypeAttributeValue(XmlNode node)
        {
            // Read from the empty namespace and handed to CreateInstance as the site name; the
            // base CreateInstance ignores it.
            var typeAttribute = node.Attributes.GetNamedItem("objectType", string.Empty);
            if (typeAttribute != null)
            {
                return typeAttribute.Value;
            }

            return null;
        }

        private static bool HasObjectPropertiesOrChildren(XmlNode node)
        {
            // A node whose only content is a single attribute, such as its type attribute, counts
            // as empty, so a failed creation of it can be dropped.
            return node.ChildNodes.Count > 0 || node.Attributes.Count > 1;
        }

        /// <summary>
        /// Both failure paths log a warning, leave type null and return false; callers that ignore
        /// the result go on with a null type.
        /// </summary>
        private bool TryGetNodeType(XmlNode node, out Type type)
        {
            XmlAttribute typeAttribute = node.Attributes["type", string.Empty];
            if (typeAttribute == null)
            {
                type = null;
                log.WarnFormat("Node has no type attribute: {0}", node.OuterXml);
                return false;
            }

            type = this.GetType(typeAttribute.Value);
            if (type == null)
            {
                log.WarnFormat(Messages.ObjectSerializer_CouldNotGetTypeFromString, typeAttribute.Value);
                return false;
            }

            return true;
        }

        private object CreateObject(XmlNode node)
        {
            // Matched by element name, independently of any type attribute the node carries.
            if (node.Name.Equals("UnsupportedObject"))
            {
                log.WarnFormat("Skipping unsupported object node: {0}", node.OuterXml);
                return null;
            }

            Type objectType;
            var hasType = this.TryGetNodeType(node, out objectType);
            if (!hasType)
            {
                return null;
            }

            string instanceName = GetTypeAttributeValue(node);

            // A "value" attribute marks a scalar: it is converted directly and no instance is
            // created through CreateInstance.
            XmlAttribute primitiveValueAttribute = node.Attributes.GetNamedItem("value") as XmlAttribute;
            if (primitiveValueAttribute != null)
            {
                return this.ReadPrimitiveType(primitiveValueAttribute.Value, objectType);
            }

            try
            {
                return this.CreateInstance(node, objectType, instanceName);
            }
            catch (SystemException ex)
            {
                log.WarnFormat(Messages.ObjectSerializer_CouldNotCreateObjectOfType, objectType.FullName, ex.Message);
                if (HasObjectPropertiesOrChildren(node))
                {
                    throw new TypeLoadException(string.Format(Messages.ObjectSerializer_CouldNotCreateObjectOfType, objectType.FullName, ex.Message), ex);
                }

                return null;
            }
        }

        /// <summary>
        /// The base version needs a public parameterless constructor (or a value type); exceptions
        /// it throws are handled by its callers.
        /// </summary>
        protected virtual object CreateInstance(XmlNode node, Type type, string siteName)
        {
            return Activator.CreateInstance(type);
        }

        protected virtual Array GetArrayObject(ref object createdObject, XmlNode propertyNode, PropertyDescriptor propertyDescriptor)
        {
            var arrayType = propertyDescriptor.PropertyType;
            var arrayObject = propertyDescriptor.GetValue(createdObject) as Array;

            // A new array is attempted only when the property is currently null, the node has
            // children, the type is a class and the property is writable; any exception during
            // creation leaves the result null.
            if (arrayObject == null && propertyNode.HasChildNodes && arrayType.IsClass && !propertyDescriptor.IsReadOnly)
            {
                try
                {
                    arrayObject = (Array)this.CreateInstance(propertyNode, arrayType, string.Empty);
                }
                catch (Exception)
                {
                }
            }

            return arrayObject;
        }

        protected virtual object GetCollectionObject(ref object createdObject, XmlNode propertyNode, PropertyDescriptor propertyDescriptor)
        {
            var collectionType = propertyDescriptor.PropertyType;
            var collectionObject = propertyDescriptor.GetValue(createdObject);

            // Same conditions as for arrays; a newly created collection is written back into the
            // property so later appends land in the owner's instance.
            if (collectionObject == null && propertyNode.HasChildNodes && collectionType.IsClass && !propertyDescriptor.IsReadOnly)
            {
                try
                {
                    collectionObject = this.CreateInstance(propertyNode, collectionType, string.Empty);
                    propertyDescriptor.SetValue(createdObject, collectionObject);
                }
                catch (Exception)
                {
                }
            }

            // ClearOnDeserialization is looked up by reflection on the declaring component type;
            // when present, existing items are removed before ReadCollection appends the
            // serialized ones.
            var piClear = propertyDescriptor.ComponentType.GetProperty(propertyDescriptor.Name);
            if (piClear != null && piClear.GetCustomAttributes(typeof(ClearOnDeserializationAttribute), false).Any())
            {
                this.TryClear(collectionObject);
            }

            return collectionObject;
        }

        private void TryClear(object listObject)
        {
            // FindClearMethod uses Single, which throws InvalidOperationException when the type
            // has no public parameterless Clear or more than one.
            var clearMethod = FindClearMethod(listObject);
            if (clearMethod == null)
            {
                return;
            }

            clearMethod.Invoke(listObject, null);
        }

        protected virtual void ReadProperties(ref object createdObject, XmlNode objectNode)
        {
            // For primitives and strings the object's own "value" attribute replaces it; if that
            // attribute is missing the result becomes null.
            if (createdObject.GetType().IsPrimitive || createdObject is string)
            {
                createdObject = this.ReadPrimitiveType(objectNode, createdObject.GetType());
                return;
            }

            var objectProperties = this.GetPropertyDescriptors(createdObject);

            // Attributes are applied before child elements, so for a scalar property named both
            // ways the child element's value is set last and wins; names with no matching
            // property, such as "type", are ignored.
            foreach (XmlNode att in objectNode.Attributes)
            {
                this.ProcessSerialisedNode(ref createdObject, objectProperties, att);
            }

            foreach (XmlNode propNode in objectNode.ChildNodes)
            {
                this.ProcessSerialisedNode(ref createdObject, objectProperties, propNode);
            }
        }

        protected virtual PropertyDescriptorCollection GetPropertyDescriptors(object createdObject)
        {
            return TypeDescriptor.GetProperties(createdObject).PrioritizeReflectedProperties();
        }

        private void ProcessSerialisedNode(ref object createdObject, PropertyDescriptorCollection objectPropertyDescriptors, XmlNode propertyNode)
        {
            // The descriptor collection's string indexer matches names case-sensitively and
            // returns null for no match.
            var propertyDescriptor = objectPropertyDescriptors[propertyNode.Name];
            if (propertyDescriptor != null)
            {
                this.ReadProperty(ref createdObject, propertyNode, propertyDescriptor);
            }
        }

        protected virtual void ReadProperty(ref object createdObject, XmlNode propertyNode, PropertyDescriptor propertyDescriptor)
        {
            // Collection properties are filled in place by appending to the instance from
            // GetCollectionObject; a null instance means nothing is read.
            if (this.IsCollectionProperty(propertyDescriptor))
            {
                // Always deserialize collections appending to the elements.
                var collectionObject = this.GetCollectionObject(ref createdObject, propertyNode, propertyDescriptor);

                if (collectionObject == null)
                {
                    return;
                }

                this.ReadCollection(collectionObject, propertyNode);
                return;
            }

            // Non-collection properties use the node's InnerText (an attribute's value, or an
            // element's concatenated text), so nested object elements are not recursed into here;
            // a null result leaves the property unchanged.
            var objectValue = this.ReadObject(propertyNode.InnerText, propertyDescriptor.PropertyType);

            if (objectValue != null)
            {
                propertyDescriptor.SetValue(createdObject, objectValue);
            }
        }

        /// <summary>
        /// Enums parse case-sensitively by name or number, value types go through int.Parse, and
        /// reference types for which IsAnsiClass holds receive the raw string; anything else yields
        /// null.
        /// </summary>
        private object ReadObject(string value, Type targetType)
        {
            object result;
            if (targetType.IsEnum)
            {
                result = Enum.Parse(targetType, value, false);
            }
            else if (targetType.IsValueType)
            {
                try
                {
                    result = int.Parse(value, SerializationCulture);
                }
                catch (Exception e)
                {
                    // Tried only after the invariant parse fails, e.g. "12" succeeds at once; text
                    // rejected by every fallback culture raises FormatException wrapping the first
                    // error.
                    if (!this.TryWithFallbackCultures(c => int.Parse(value, c), out result))
                    {
                        throw new FormatException(string.Format(Messages.ObjectSerializer_ErrorOnConvertingString, value, targetType.Name), e);
                    }
                }
            }
            else if (targetType.IsAnsiClass)
            {
                result = value;
            }
            else
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Cultures are tried in list order and the first successful parse wins; each failure is
        /// logged at error level, and when all fail, result stays null and false is returned.
        /// </summary>
        protected bool TryWithFallbackCultures(Func<CultureInfo, object> parseFunction, out object result)
        {
            result = null;
            foreach (var cultureInfo in this.FallbackCultures)
            {
                try
                {
                    result = parseFunction(cultureInfo);
                    return true;
                }
                catch (Exception ex)
                {
                    log.Error(Messages.ObjectSerializer_ErrorOnConvertingString, ex);
                }
            }

            return false;
        }

        /// <summary>
        /// A node without a "value" attribute yields null, which TryParseNode treats as "try the
        /// next strategy".
        /// </summary>
        protected virtual object ReadPrimitiveType(XmlNode objectNode, Type objectType)
        {
            var valueAttribute = objectNode.Attributes.GetNamedItem("value");
            if (valueAttribute != null)
            {
                return this.ReadPrimitiveType(valueAttribute.Value, objectType);
            }

            return null;
        }

        /// <summary>
        /// Enum names are matched case-sensitively; other types go through Convert.ChangeType with
        /// the invariant culture, e.g. "3.5" to double gives 3.5, and non-IConvertible targets
        /// throw InvalidCastException.
        /// </summary>
        protected virtual object ReadPrimitiveType(string primitiveValue, Type objectType)
        {
            if (objectType.IsEnum)
            {
                return Enum.Parse(objectType, primitiveValue, false);
            }
            else
            {
                return Convert.ChangeType(primitiveValue, objectType, this.SerializationCulture);
            }
        }

        protected void ReadDictionary(object currentObject, XmlNode node)
        {
            var dictObject = currentObject as IDictionary;
            if (dictObject == null)
            {
                return;
            }

            // Each child element must contain "k" and "v" elements, each wrapping one typed node;
            // entries missing either part or failing to parse are skipped, and a duplicate key
            // makes IDictionary.Add throw.
            foreach (XmlNode xmlNode in node.ChildNodes)
            {
                var current = xmlNode;
                var keyNode = current.SelectSingleNode("k");
                var valueNode = current.SelectSingleNode("v");

                if (keyNode == null || valueNode == null)
                {
                    continue;
                }

                object key;
                if (!this.TryParseNode(keyNode.FirstChild, true, out key))
                {
                    continue;
                }

                object value;
                if (!this.TryParseNode(valueNode.FirstChild, true, out value))
                {
                    continue;
                }

                dictObject.Add(key, value);
            }
        }

        protected virtual void ReadCollection(object collectionObject, XmlNode propertyNode)
        {
            MethodInfo methodAdd = null;
            ParameterInfo methodParameter = null;

            // Without a single-parameter Add the collection is left as it is and no child is read.
            this.FindAdd(collectionObject, ref methodAdd, ref methodParameter);
            if (methodParameter == null)
            {
                return;
            }

            foreach (XmlNode xmlNode in propertyNode.ChildNodes)
            {
                var node = xmlNode;

                Type objectType;
                this.TryGetNodeType(node, out objectType);

                // Children whose type is missing or not assignable to the Add parameter are
                // skipped, since IsAssignableFrom returns false for a null type.
                if (!methodParameter.ParameterType.IsAssignableFrom(objectType))
                {
                    continue;
                }

                object parsedValue;

                // The instance-descriptor path in TryParseNode is enabled only when the collection
                // is an IList.
                if (!this.TryParseNode(node, collectionObject is IList, out parsedValue))
                {
                    continue;
                }

                methodAdd.Invoke(collectionObject, new[] { parsedValue });
            }
        }

        protected virtual void ReadArray(object arrayObject, XmlNode propertyNode)
        {
            var array = arrayObject as Array;
            if (array == null)
            {
                return;
            }

            // Filling starts at index 0 with no length check: a child past the array's end makes
            // SetValue throw IndexOutOfRangeException.
            var arrayElementType = arrayObject.GetType().GetElementType();
            
            var index = 0;

            foreach (XmlNode xmlNode in propertyNode.ChildNodes)
            {
                var node = xmlNode;

                Type objectType;
                this.TryGetNodeType(node, out objectType);

                // A child of the wrong type is skipped without consuming a slot, whereas a
                // matching child that fails to parse still consumes one and leaves its default
                // value; e.g. nodes [ok, wrong type, unparsable, ok] fill indexes 0 and 2 and
                // leave 1 at default.
                if (!arrayElementType.IsAssignableFrom(objectType))
                {
                    continue;
                }

                object parsedValue;
                if (this.TryParseNode(node, false, out parsedValue))
                {
                    array.SetValue(parsedValue, index);
                }

                index++;
            }
        }

        /// <summary>
        /// Strategies run in order: the instance-descriptor hook (only when the flag is set), then
        /// enum and string nodes read from their "value" attribute, then full ReadObject; each
        /// returns at the first non-null result.
        /// </summary>
        private bool TryParseNode(XmlNode node, bool containerCollectionSupportsAdd, out object result)
        {
            Type objectType;
            var hasType = this.TryGetNodeType(node, out objectType);

            if (hasType && containerCollectionSupportsAdd)
            {
                result = this.TryDeserializeWithInstanceDescriptor(node, objectType);

                if (result != null)
                {
                    // An object produced by the hook still gets the node's attributes and child
                    // elements applied as properties.
                    this.ReadProperties(ref result, node);
                    return true;
                }
            }

            if (hasType && objectType.IsEnum)
            {
                result = this.ReadPrimitiveType(node, objectType);

                if (result != null)
                {
                    return true;
                }
            }

            if (hasType && objectType == typeof (string))
            {
                result = this.ReadPrimitiveType(node, typeof (string));
                if (result != null)
                {
                    return true;
                }
            }

            result = this.ReadObject(node, null);
            return result != null;
        }

        private void FindAdd(object collectionObject, ref MethodInfo methodAdd, ref ParameterInfo methodParameter)
        {
            // The first public method named Add with exactly one parameter is taken; GetMethods
            // returns no guaranteed order, so with several such overloads which one is chosen is
            // not fixed. If none exists, both ref arguments are left as passed.
            var methods = collectionObject.GetType().GetMethods();
            int methodIndex = 0;
            while (methodIndex < methods.Length)
            {
                var method = methods[methodIndex];
                if (method.Name == "Add")
                {
                    var methodParameters = method.GetParameters();
                    if (methodParameters.Length == 1)
                    {
                        methodParameter = methodParameters[0];
                        methodAdd = method;
                        break;
                    }
                }

                methodIndex++;
            }
        }

        private MethodInfo FindClearMethod(object collectionObject)
        {
            return collectionObject.GetType().GetMethods().Single(x => x.Name == "Clear" && !x.GetParameters().Any());
        }

        /// <summary>
        /// The base hook always returns null, so TryParseNode falls through to its other strategies
        /// unless a subclass overrides it.
        /// </summary>
        protected virtual object TryDeserializeWithInstanceDescriptor(XmlNode propertyNode, Type type)
        {
            return null;
        }
    }
}
