/*
 * Rewrites version tokens in a designer XML document in place so they name the framework version
 * the tool reports. Convert hands the document to ConvertCommonDataTypes. That method stops unless
 * the root's runtime Object element already carries a core manifest token. It then writes one
 * precomputed replacement string onto Object elements whose token starts with "Object", and onto
 * nested name elements whose type starts with "InstanceDescriptor".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Blueprints
{
    /// <summary>
    /// Updates all runtime references of external framework components to pick up the latest current version
    /// </summary>
    internal class CoreVersionConverter : IDesignerConverter
    {
        private const string Core_Api_DataSource_AccessRights_OldName = "Core.Api.DataSource.AccessRights";

        private const string DeclaringType = "DeclaringType";
        private const string InstanceDescriptor = "InstanceDescriptor";
        private const string GlobalControllerOldName = "Peldevio.ApplicationFramework.Tools.OpcClient.GlobalController";
        private const string StructuredTypeRootComponentName = "Peldevio.ApplicationFramework.Tools.StructuredType.Model.StructuredTypeRootComponent";
        private const string ObjectName = "Object";

        /// <summary>
        /// Built once in the constructor, so every rewrite done by this instance uses the same
        /// version string.
        /// </summary>
        private readonly string _precachedReplacement;

        public CoreVersionConverter()
        {
            var coreVersion = ProjectVersionChecker.GetFrameworkVersion();
            _precachedReplacement = string.Format(ComponentManifestConstants.CoreVersionFormat, ComponentManifestConstants.CoreManifestNameString, coreVersion);
        }

        public void Convert(DesignerConversionContext context)
        {
            // The true/false result saying whether anything was rewritten is dropped here.
            ConvertCommonDataTypes(context.XmlDocument);
        }

        protected bool ConvertCommonDataTypes(XDocument designerXml)
        {
            // Only a direct child of the root is checked; an Object element deeper down does not
            // count, and without one the method returns false with no edits.
            var runtimeRootElement = designerXml.Root.Element(ElementNames.ObjectElementNameString);

            if (runtimeRootElement == null)
                return false;

            if (IsProjectVersionOlderIncompatibleWithFix(runtimeRootElement.Attribute(XmlSerulizationCommon.ComponentModelToken)))
                return false;

            // ToArray fixes the matched set before any token is rewritten; a lazy query would
            // re-run this filter against the new tokens when it is reused below.
            var runtimeRootDescendants = designerXml
                .Descendants(ElementNames.ObjectElementNameString)
                .Where(element => element.Attribute(XmlSerulizationCommon.ComponentModelToken) != null &&
                                  element.Attribute(XmlSerulizationCommon.ComponentModelToken).Value
                                      .StartsWith(ObjectName))
                .ToArray();
            runtimeRootDescendants
                .Each(element => element.SetAttributeValue(XmlSerulizationCommon.ComponentModelToken, _precachedReplacement));
            
            // Searches the descendants of each matched element in turn, so an element under two
            // nested matches is reached twice, which only writes the same value again.
            var descendantAccessRightsElementsNestedInNamedInstances = runtimeRootDescendants.Descendants(ElementNames.NameString)
                .Where(element => element.Attribute(TypeNames.TypeNameAttributeXName) != null &&
                                  element.Attribute(TypeNames.TypeNameAttributeXName).Value.StartsWith(InstanceDescriptor));

            descendantAccessRightsElementsNestedInNamedInstances
                .ToArray()
                .Each(e => e.SetAttributeValue(TypeNames.TypeNameAttributeXName, _precachedReplacement));

            return true;
        }

        /// <summary>
        /// Returns true, meaning skip, when the token is missing or starts with neither the
        /// manifest name nor the format string; &amp;&amp; binds tighter than ||, so both prefix
        /// tests must fail for a present token to be skipped.
        /// </summary>
        private static bool IsProjectVersionOlderIncompatibleWithFix(XAttribute componentModelTokenAttribute)
        {
            return componentModelTokenAttribute == null ||
                   !componentModelTokenAttribute.Value.StartsWith(ComponentManifestConstants.CoreManifestNameString) &&
                   !componentModelTokenAttribute.Value.StartsWith(ComponentManifestConstants.CoreVersionFormat);
        }
    }
}
