/*
 * Rewrites the stored type string of action parameters found in project files on disk. The context
 * overload collects the files and calls the path overload for each. That overload scans Object
 * elements carrying the alternate type-name attribute and passes each one to ConvertTypeName.
 * ConvertTypeName accepts a parameter only when its type name starts with one of the listed
 * prefixes. It then finds the primitive.value attribute on a ParameterTypeString marker and maps
 * it through ActionParameterTypeReplacements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Unlike converters that edit the in-memory project document, this one loads, edits and saves
    /// every ".peldevio" file under the project folder on disk.
    /// </summary>
    internal sealed class PeldevioActionParameterFileConverter : IProjectConverter
    {
        private const string PeldevioExtension = ".peldevio";

        // Base action parameter types
        private const string ActionParameterInfoType = "Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo";
        private const string FileDirectoryType = "Peldevio.ApplicationFramework.Interfaces.FileDirectory";
        private const string ExportLocationType = "Peldevio.ApplicationFramework.Interfaces.ExportLocation";
        private const string BackupLocationType = "Peldevio.ApplicationFramework.Interfaces.BackupLocation";
        private const string PcBackupLocationType = "Peldevio.ApplicationFramework.Interfaces.PCBackupLocation";

        // New action parameter type names
        private const string DecideAtRuntimeType = "DecideAtRuntime";
        private const string SelectAtRuntimeType = "SelectAtRuntime";
        private const string InternalType = "Internal";
        private const string AppDataType = "AppData";
        private const string MemoryCardType = "MemoryCard";
        private const string SdCardType = "SDCard";
        private const string ParameterTypeStringXName = "ParameterTypeString";
        private const string PrimitiveValueXName = "primitive.value";

        /// <summary>
        /// Exact, case-sensitive lookup with the default comparer: a primitive.value equal to the
        /// FileDirectory type name becomes "DecideAtRuntime", ExportLocation becomes "AppData" and
        /// BackupLocation becomes "MemoryCard"; any other value makes ConvertTypeName return false.
        /// </summary>
        private static readonly Dictionary<string, string> ActionParameterTypeReplacements = new Dictionary<string, string>
        {
            { FileDirectoryType, DecideAtRuntimeType },
            { ExportLocationType, AppDataType },
            { BackupLocationType, MemoryCardType }
        };

        #region IProjectConverter

        /// <summary>
        /// See <see cref="IProjectConverter.Convert(ProjectConversionContext)" />.
        /// </summary>
        public void Convert(ProjectConversionContext context)
        {
            var projectDirectoryPath = context.ProjectPath;
            // A null or empty path, or a folder that does not exist, ends the conversion with no
            // files touched.
            if (string.IsNullOrEmpty(projectDirectoryPath) || !Directory.Exists(projectDirectoryPath))
                return;

            var files = Directory.GetFiles(projectDirectoryPath, $"*{PeldevioExtension}", SearchOption.AllDirectories);

            // Nothing here catches exceptions, so a file that fails to load or save stops the loop
            // and the files after it stay unconverted.
            for (var i = 0; i < files.Length; ++i)
            {
                var file = files[i];
                Convert(file);
            }
        }

        #endregion IProjectConverter

        internal void Convert(string xmlFilePath)
        {
            var doc = XDocument.Load(xmlFilePath);
            // Set by any successful replacement, so a file with nothing to change is never
            // rewritten on disk.
            var shouldSave = false;

            // Only attribute values change inside the loop, so the tree is not restructured while
            // Descendants is being enumerated.
            foreach (var element in doc.Descendants(ElementNames.ObjectElementNameString).Where(x => x.Attribute(TypeNames.TypeNameAlternateXName) != null))
            {
                if (!ConvertTypeName(element))
                    continue;

                shouldSave = true;
            }

            if (shouldSave)
                doc.Save(xmlFilePath);
        }

        private bool ConvertTypeName(XElement parameterElement)
        {
            var parameterTypeNameSymbolStringAttribute = parameterElement.Attribute(TypeNames.TypeNameAlternateXName);
            string parameterTypeNameSymbolStringAttributeValue;

            if (string.IsNullOrEmpty(parameterTypeNameSymbolStringAttribute?.Value))
                return false;

            parameterTypeNameSymbolStringAttributeValue = parameterTypeNameSymbolStringAttribute.Value;
            if (!IsParameterType5_1or5_2(parameterTypeNameSymbolStringAttributeValue))
                return false;

            // Only a direct PrimitiveValue child is looked at; below it all descendants are
            // searched and the first in document order with a ParameterTypeString attribute is
            // taken, so later markers are never changed.
            var valueElement = parameterElement.Element("PrimitiveValue");

            var newActionParameterTypeCandidate = valueElement?.Descendants().FirstOrDefault(x => x.Attribute(ParameterTypeStringXName) != null);
            if (newActionParameterTypeCandidate == null)
                return false;

            var newActionParameterTypeStringAttr = newActionParameterTypeCandidate.Attribute(PrimitiveValueXName);
            if (newActionParameterTypeStringAttr == null)
                return false;

            var newActionParameterTypeStringAttrValue = newActionParameterTypeStringAttr.Value;
            if (newActionParameterTypeStringAttrValue == ".tools.0050int" && !parameterTypeNameSymbolStringAttributeValue.StartsWith(".tools.0050int"))
                return false;

            if (!ActionParameterTypeReplacements.TryGetValue(newActionParameterTypeStringAttrValue, out var typeNameSymbolString)) return false;

            // Only the marker's primitive.value is replaced; the type-name attribute tested above
            // keeps its value.
            newActionParameterTypeStringAttr.Value = typeNameSymbolString;
            return true;
        }

        private static bool IsParameterType5_1or5_2(string parameterTypeNameSymbolStringAttributeValue)
        {
            return parameterTypeNameSymbolStringAttributeValue.StartsWith(".tools.0050int") ||
                   parameterTypeNameSymbolStringAttributeValue.StartsWith(".tools.0031i16") ||
                   parameterTypeNameSymbolStringAttributeValue.StartsWith(".tools.0031i2") ||
                   parameterTypeNameSymbolStringAttributeValue.StartsWith(".tools.0050int");
        }
    }
}
