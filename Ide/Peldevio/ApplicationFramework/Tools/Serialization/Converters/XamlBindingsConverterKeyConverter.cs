/*
 * Rewrites XAML documents so that each converter resource is tied to the bindings that use it. The
 * code scans for elements of seven converter types. For each one with an x:Key, it searches the
 * enclosing property section for Binding elements whose Converter attribute names that key through
 * StaticResource markup. Converters with no such reference are removed after the scan. Referenced
 * ones lose x:Shared and get their key and each referencing attribute renamed after the bound
 * property. ConvertXaml returns true whenever any of these steps changed the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.30.250")]
    public class XamlBindingsConverterKeyConverter : XamlConverter
    {
        /// <summary>
        /// The x: language namespace, which holds both Key and Shared.
        /// </summary>
        public static readonly XName KeyXamlName = XNamespace.Get("http://schemas.microsoft.com/winfx/2006/xaml") + "Key";
        /// <summary>
        /// Resolves to "Binding" in the WPF presentation namespace, because the name is taken from
        /// the framework type.
        /// </summary>
        public static readonly XName BindingXamlName = XNamespace.Get("http://schemas.microsoft.com/winfx/2006/xaml/presentation") + typeof(System.Windows.Data.Binding).Name;
        private Regex _converterKeyRegularExpression;

        private Regex ConverterKeyRegularExpression
        {
            // Built on first use and cached. It captures only an alphanumeric key from text such
            // as "{Binding Converter={StaticResource Abc1}}". IgnoreCase applies to the keywords
            // and whitespace is optional around the braces and equals sign.
            get { return _converterKeyRegularExpression ?? (_converterKeyRegularExpression = new Regex(@"{\s*Binding\s+Converter\s*=\s*{\s*StaticResource\s+(?<Key>[A-Za-z0-9]+)\s*}\s*}", RegexOptions.IgnoreCase | RegexOptions.Compiled)); }
        }

        private IEnumerable<XName> _convertersXamlTypeName;

        /// <summary>
        /// Cached list of the seven converter element names that FindConverterResources searches
        /// for, one per conversion type.
        /// </summary>
        public IEnumerable<XName> ConvertersXamlTypeName => _convertersXamlTypeName ?? (_convertersXamlTypeName = new List<XName>
            {
                GetFullXamlTypeName(Peldevio.ApplicationFramework.Tools.ConversionStringToValue.InterfaceName, "Interfaces", Peldevio.ApplicationFramework.Tools.ConversionStringToValue.ClassName),
                GetFullXamlTypeName(Peldevio.ApplicationFramework.Tools.ConversionBinaryOutputToValue.InterfaceName, "Interfaces", Peldevio.ApplicationFramework.Tools.ConversionBinaryOutputToValue.ClassName),
                GetFullXamlTypeName(Peldevio.ApplicationFramework.Tools.ConversionBinaryInputToValue.InterfaceName, "Interfaces", Peldevio.ApplicationFramework.Tools.ConversionBinaryInputToValue.ClassName),
                GetFullXamlTypeName(Peldevio.ApplicationFramework.Tools.ConversionBinaryLevelToValue.InterfaceName, "Interfaces", Peldevio.ApplicationFramework.Tools.ConversionBinaryLevelToValue.ClassName),
                GetFullXamlTypeName(Peldevio.ApplicationFramework.Tools.ConversionAnalogInputToValue.InterfaceName, "Interfaces", Peldevio.ApplicationFramework.Tools.ConversionAnalogInputToValue.ClassName),
                GetFullXamlTypeName(Peldevio.ApplicationFramework.Tools.ConversionAnalogOutputToValue.InterfaceName, "Interfaces", Peldevio.ApplicationFramework.Tools.ConversionAnalogOutputToValue.ClassName),
                GetFullXamlTypeName(Peldevio.ApplicationFramework.Tools.ConversionAnalogLevelToValue.InterfaceName, "Interfaces", Peldevio.ApplicationFramework.Tools.ConversionAnalogLevelToValue.ClassName)
            });

        public string GetPropertyName(XElement propertyElement)
        {
            // Keeps only the segment after the last dot, so "Button.Content" yields "Content" and
            // a name without dots is returned whole.
            return propertyElement.Name.LocalName.Split('.').LastOrDefault();
        }

        protected override bool ConvertXaml(XDocument document)
        {
            bool result = false;
            // Removals are deferred until the loop ends, because FindConverterResources lazily
            // walks document.Descendants, and detaching nodes mid-walk can cut that enumeration
            // short.
            var converterResourcesToRemove = new List<XElement>();

            foreach (var converterResource in FindConverterResources(document))
            {
                var converterResourceKeyAttribute = converterResource.Attribute(KeyXamlName);
                if (converterResourceKeyAttribute == null)
                {
                    continue;
                }

                // An empty list means no binding in the enclosing section refers to this key,
                // which includes the case where no enclosing section exists.
                List<XAttribute> converterKeyBindingAttributes = FindConverterKeyReferences(converterResourceKeyAttribute);
                if (converterKeyBindingAttributes.Count == 0)
                {
                    converterResourcesToRemove.Add(converterResource);
                    continue;
                }

                // Both calls run even if the first returns true, so the x:Shared removal and the
                // key renaming are never short-circuited.
                if (RemoveExceededAttributes(converterResource))
                {
                    result = true;
                }
                if (ConvertBindingPath(converterResourceKeyAttribute, converterKeyBindingAttributes))
                {
                    result = true;
                }
            }

            if (RemoveUnusedConverters(converterResourcesToRemove))
            {
                result = true;
            }

            return result;
        }

        private bool RemoveUnusedConverters(List<XElement> unusedConverters)
        {
            // The count is taken first so the return value reflects whether any element was
            // detached.
            int unusedConvertersCount = unusedConverters.Count();
            foreach(var unusedConverter in unusedConverters)
            {
                unusedConverter.Remove();
            }

            return unusedConvertersCount > 0;
        }

        /// <summary>
        /// Yields matches type by type in list order, lazily, so the caller sees the live tree as
        /// it changes.
        /// </summary>
        public IEnumerable<XElement> FindConverterResources(XDocument document)
        {
            foreach (var convertersXamlTypeName in ConvertersXamlTypeName)
            {
                foreach (var converter in document.Descendants(convertersXamlTypeName))
                {
                    yield return converter;
                }
            }
        }

        public List<XAttribute> FindConverterKeyReferences(XAttribute converterResourceKeyAttribute)
        {
            var converterKeyAttributes = new List<XAttribute>();

            var controlBindigsElement = converterResourceKeyAttribute.Parent;
            // The search scope is the parent of the nearest ancestor whose name ends in
            // "Properties"; its direct children are the candidate property elements.
            var windowOrUserControlStartingPropertyElement = FindWindowOrUserControlStartingPropertyElement(controlBindigsElement);
            if (windowOrUserControlStartingPropertyElement == null)
            {
                return converterKeyAttributes;
            }

            foreach (var element in windowOrUserControlStartingPropertyElement.Elements())
            {
                // Only a Binding that is a direct child of a property element is examined; deeper
                // bindings are not found.
                var bindingElement = element.Element(BindingXamlName);
                if (bindingElement == null)
                {
                    continue;
                }

                var bindingConverterAttribute = bindingElement.Attribute("Converter");
                if (bindingConverterAttribute == null)
                {
                    continue;
                }

                var converterKeyMatch = ConverterKeyRegularExpression.Match(bindingConverterAttribute.Value);
                if (!converterKeyMatch.Success)
                {
                    continue;
                }

                // This comparison is exact and case-sensitive, even though the regex matched its
                // keywords case-insensitively.
                if (converterKeyMatch.Groups["Key"].Value == converterResourceKeyAttribute.Value)
                {
                    converterKeyAttributes.Add(bindingConverterAttribute);
                }
            }

            return converterKeyAttributes;
        }

        private bool ConvertBindingPath(XAttribute converterResourceKeyAttribute, List<XAttribute> converterKeyBindigAttributes)
        {
            bool result = false;

            var controlBindigsElement = converterResourceKeyAttribute.Parent;

            // The first reference reuses the original resource element. Each later reference gets
            // a copy of it appended to the same parent, so one converter instance exists per bound
            // property.
            for (var i = 0; i < converterKeyBindigAttributes.Count; i++)
            {
                var bindigElement = controlBindigsElement;
                var pathAttribute = converterKeyBindigAttributes[i];
                if (i > 0)
                {
                    bindigElement = new XElement(controlBindigsElement);
                    controlBindigsElement.Parent.Add(bindigElement);
                    converterResourceKeyAttribute = controlBindigsElement.Attribute(KeyXamlName);
                }
                // The chain runs from attribute to Binding element to the property element, whose
                // name supplies the new key.
                var propertyElement = pathAttribute.Parent.Parent;
                string converterKeyName = DependencyObjectPropertyBinder.GetConverterKeyName(GetPropertyName(propertyElement));
                converterResourceKeyAttribute.Value = converterKeyName;
                // Doubled braces escape string.Format, so a key "Abc" becomes "{StaticResource
                // Abc}".
                pathAttribute.Value = string.Format("{{StaticResource {0}}}", converterKeyName);
                result = true;
            }
            return result;
        }

        private XElement FindWindowOrUserControlStartingPropertyElement(XElement converterReferencingElement)
        {
            // The walk starts above the given element, so the element's own name is never tested.
            var parentElement = converterReferencingElement.Parent;
            while (parentElement != null)
            {
                if (parentElement.Name.LocalName.EndsWith("Properties"))
                {
                    return parentElement.Parent;
                }
                parentElement = parentElement.Parent;
            }
            // With no "Properties" ancestor there is no scope to search, and the caller returns an
            // empty reference list.
            return null;
        }

        private bool RemoveExceededAttributes(XElement element)
        {
            // x:Shared lives in the same namespace as x:Key, so it is built from KeyXamlName's
            // namespace.
            var conversionAttribute = element.Attribute(KeyXamlName.Namespace + "Shared");
            if (conversionAttribute != null)
            {
                conversionAttribute.Remove();
                return true;
            }
            return false;
        }
    }
}
