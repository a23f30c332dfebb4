/*
 * Migrates XAML where a dotted property element whose last part equals m_PropertyName, such as
 * "Button.IsEnabled", holds a Binding whose Path equals m_OldConverterName. ConvertXaml takes each
 * match from FindRelevantElements and changes it in four steps. The Path value is rewritten, an
 * IsEnabledBindingPerformed flag is set to true, the subclass hook rewrites the property element,
 * and attribute values equal to the old name in nearby ResourceDictionary elements are renamed.
 * Subclass constructors must fill the three name fields first, because every step reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Extensions = System.Xml.Linq.Extensions;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    public abstract class XamlDynamicsConverterBase : XamlConverter
    {
        /// <summary>
        /// Filled by subclasses: m_PropertyName is the last dotted part of a property element name
        /// to match, m_OldConverterName is both the Binding Path to find and the attribute value to
        /// replace, and m_NewConverterName is the replacement.
        /// </summary>
        protected string m_PropertyName;
        protected string m_NewConverterName;
        protected string m_OldConverterName;

        protected override bool ConvertXaml(XDocument document)
        {
            var result = false;

            foreach (var convertedElement in FindRelevantElements(document))
            {
                ChangeElementConverterName(convertedElement);
                ChangeElementEnabledFlagValue(convertedElement);
                ApplyDynamicsOnAttachedPropertyInsteadOfProperty(document, convertedElement);
                RenameDynamicsControlsTypeProperty(convertedElement);
                // Set once at least one match is processed; a document without matches is left
                // unchanged and returns false.
                result = true;
            }

            return result;
        }

        private bool IsCorrectProperty(XElement element)
        {
            var elementName = element.Name.LocalName;
            var elementParts = elementName.Split('.');
            // Only names with at least two dot-separated parts qualify, and the last part must
            // equal m_PropertyName. For example, "A.B.C.IsEnabled" and "C.IsEnabled" pass, but
            // "IsEnabled" does not.
            if (elementParts.Length >= 2)
            {
                return elementParts.Last() == m_PropertyName;
            }
            return false;
        }

        private void ChangeElementConverterName(RelevantBindingData convertedElement)
        {
            // With the new name "IsEnabledDynamicsPropertyConverter", Path becomes
            // "{IsEnabledDynamicsPropertyConverter ", including the brace and the trailing space.
            convertedElement.AttributeForConverter.Value = "{" + m_NewConverterName + " ";
        }

        private void ChangeElementEnabledFlagValue(RelevantBindingData convertedElement)
        {
            // SingleOrDefault gives null when no such element exists below the property element,
            // and throws if more than one does.
            var elementWithFlag = convertedElement.PropertyWithDynamics.Descendants(XName.Get("IsEnabledBindingPerformed", Xaml.Namespace.Default.ToString())).SingleOrDefault();
            if (elementWithFlag != null)
            {
                elementWithFlag.SetValue(true);
            }
        }

        protected abstract void ApplyDynamicsOnAttachedPropertyInsteadOfProperty(XDocument document, RelevantBindingData convertedElement);

        private void RenameDynamicsControlsTypeProperty(RelevantBindingData convertedElement)
        {
            // A property element with no parent has no scope to search, so no resource attributes
            // are renamed.
            if (convertedElement.PropertyWithDynamics.Parent == null)
            {
                return;
            }

            var resourceDictionary = convertedElement.PropertyWithDynamics.Parent.Descendants(Xaml.Class.ResourceDictionary);

            if (resourceDictionary.Any())
            {
                // Every descendant of every ResourceDictionary below the parent is checked, and
                // any attribute, whatever its name, whose value equals m_OldConverterName exactly
                // is set to m_NewConverterName.
                var relevantDynamicsControls = resourceDictionary.Select(x => x.Descendants());

                foreach (var element in relevantDynamicsControls)
                {
                    foreach (var dynamicsControl in element)
                    {
                        foreach (var dynamicsControlWithType in dynamicsControl.Attributes().Where(x => x.Value == m_OldConverterName))
                        {
                            dynamicsControlWithType.Value = m_NewConverterName;
                        }
                    }
                }
            }
        }

        private IEnumerable<RelevantBindingData> FindRelevantElements(XDocument document)
        {
            if (document.Root is null)
            {
                // A document without a root yields no matches, so ConvertXaml returns false.
                return Array.Empty<RelevantBindingData>();
            }

            // Deferred query over Binding elements anywhere under the root, each with its parent
            // taken as the property element. A pair is kept only when Path equals
            // m_OldConverterName exactly and the parent name passes IsCorrectProperty.
            var bindingElements = document.Root.Descendants(Xaml.Class.Binding)
                                          .Select(x => new { BindingElement = x, Path = x.Attribute("Path") })
                                          .Select(x => new { BindingElementWithPath = x, PropertyWithDynamics = x.BindingElement.Parent })
                                          .Where(x => x.BindingElementWithPath.Path != null && x.BindingElementWithPath.Path.Value == $"{m_OldConverterName}")
                                          .Where(x => IsCorrectProperty(x.PropertyWithDynamics))
                                          .Select(x => new RelevantBindingData
                                          {
                                              PropertyWithDynamics = x.PropertyWithDynamics,
                                              AttributeForConverter = x.BindingElementWithPath.Path
                                          });

            return bindingElements;
        }

        /// <summary>
        /// AttributeForConverter is the Path attribute itself, so setting its Value edits the
        /// document directly.
        /// </summary>
        protected class RelevantBindingData
        {
            public XElement PropertyWithDynamics
            {
                get;
                set;
            }

            public XAttribute AttributeForConverter
            {
                get;
                set;
            }
        }
    }
}
