/*
 * Rewrites fixed storage locations stored in serialized action parameters so that the choice is
 * left to runtime. Convert collects two element sets from the XAML document, the parameter info
 * elements and the elements found by the Name lookup, and passes the first to the backup-database
 * pass and then the second to the location pass. The backup pass turns nested PCBackupLocation
 * FileDirectory values of FileDirectory into DecideAtRuntime. The location pass turns any value
 * that matches one of nine type and value pairs into SelectAtRuntime. All edits change attribute
 * values in the context's document in place.
 */
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    internal sealed class XamlActionParameterInfoConverter : XamlConverter, IXamlConverter
    {
        private const string ActionNamespace = "Peldevio.ApplicationFramework.Tools.Action";
        private const string AssemblyName = "Tools";
        private const string ActionMethodInfoTypeName = "ActionMethodInfo";
        private const string ActionParameterInfoTypeName = "ActionParameterInfo";
        private const string FileDirectoryTypeName = "Peldevio.ApplicationFramework.Interfaces.FileDirectory";
        private const string ExportLocationTypeName = "Peldevio.ApplicationFramework.Interfaces.ExportLocation";
        private const string BackupLocationTypeName = "Peldevio.ApplicationFramework.Interfaces.BackupLocation";
        private const string PCBackupLocationTypeName = "Peldevio.ApplicationFramework.Interfaces.PCBackupLocation";
        private const string BackupDatabasesParameterType = "BackupDatabases";
        private const string ParameterTypeStringAttributeName = "ParameterTypeString";
        private const string ValueAttributeName = "Value";
        private const string NameAttributeName = "Name";
        private const string DecideAtRuntimeValue = "DecideAtRuntime";
        private const string SelectAtRuntimeValue = "SelectAtRuntime";
        private const string InternalValue = "Internal";
        private const string AppDataValue = "AppData";
        private const string MemoryCardValue = "MemoryCard";
        private const string SDCardValue = "SDCard";

        /// <summary>
        /// Runs the converter implementation for the conversion context.
        /// </summary>
        /// <param name="context">The context for the conversion.</param>
        public void Convert(XamlConversionContext context)
        {
            // A missing context or document means there is nothing to convert, so the document
            // stays untouched.
            if (context?.XmlDocument == null)
            {
                return;
            }

            var document = context.XmlDocument;
            // Both lookups build their XName with the inherited GetFullXamlTypeName, passing the
            // arguments in the order shown.
            var nameElementName = GetFullXamlTypeName(ActionParameterInfoTypeName, AssemblyName, NameAttributeName);
            // ToList fixes each element set before any attribute is changed, so the edits cannot
            // affect which elements are visited.
            var nameElements = (from x in document.Descendants(nameElementName)
                        select x).ToList();

            var parameterInfoElementName = GetFullXamlTypeName(ActionParameterInfoTypeName, AssemblyName, ActionParameterInfoTypeName);
            var parameterInfoElements = (from x in document.Descendants(parameterInfoElementName)
                         select x).ToList();
            ConvertBackupDatabasesParameters(parameterInfoElements);
            ConvertLocationParameters(nameElements);
        }

        /// <summary>
        /// Returns true when at least one value was changed.
        /// </summary>
        private bool ConvertBackupDatabasesParameters(IEnumerable<XElement> parameters)
        {
            bool result = false;
            foreach (var parameter in parameters)
            {
                // Every parameter info element must carry ParameterTypeString; a missing attribute
                // throws NullReferenceException here and stops the whole conversion.
                if (parameter.Attribute("ParameterTypeString").Value != "BackupDatabases")
                {
                    continue;
                }

                // The element name joins the owning type and the property with '*'; it is rebuilt
                // for each matching parameter and matched at any depth below it.
                var fileDirectoryElementName = GetFullXamlTypeName("Peldevio.ApplicationFramework.Interfaces.PCBackupLocation", "Interfaces", "Peldevio.ApplicationFramework.Interfaces.PCBackupLocation*FileDirectory");
                var fileDirectoryElements = parameter.Descendants(fileDirectoryElementName).ToList();


                foreach (var fileDirectoryElement in fileDirectoryElements)
                {
                    XAttribute xAttribute = fileDirectoryElement.Attribute("Value");
                    string locationValue = xAttribute?.Value;
                    // A missing Value attribute gives null, which never equals FileDirectory, so
                    // the assignment below only runs on an attribute that exists.
                    if (locationValue != "FileDirectory")
                    {
                        continue;
                    }
                    xAttribute.Value = "DecideAtRuntime";
                    result = true;
                }
            }

            return result;
        }

        private bool ConvertLocationParameters(IEnumerable<XElement> parameters)
        {
            // Each entry names a type prefix that the element's Name must start with, and the
            // stored value to replace; the same value, such as MemoryCard, is listed once for each
            // of the three location types.
            var tuples = new[]
            {
                Tuple.Create("Peldevio.ApplicationFramework.Interfaces.FileDirectory", "Interfaces", "AppData"),
                Tuple.Create("Peldevio.ApplicationFramework.Interfaces.FileDirectory", "Interfaces", "MemoryCard"),
                Tuple.Create("Peldevio.ApplicationFramework.Interfaces.FileDirectory", "Interfaces", "SDCard"),
                Tuple.Create("Peldevio.ApplicationFramework.Interfaces.ExportLocation", "Interfaces", "Internal"),
                Tuple.Create("Peldevio.ApplicationFramework.Interfaces.ExportLocation", "Interfaces", "MemoryCard"),
                Tuple.Create("Peldevio.ApplicationFramework.Interfaces.ExportLocation", "Interfaces", "SDCard"),
                Tuple.Create("Peldevio.ApplicationFramework.Interfaces.BackupLocation", "Interfaces", "Internal"),
                Tuple.Create("Peldevio.ApplicationFramework.Interfaces.BackupLocation", "Interfaces", "MemoryCard"),
                Tuple.Create("Peldevio.ApplicationFramework.Interfaces.BackupLocation", "Interfaces", "SDCard")
            };

            bool result = false;
            foreach (var parameter in parameters)
            {
                foreach (var tuple in tuples)
                {
                    // The first matching entry rewrites the value and ends the inner loop. For
                    // example, Name starting with the ExportLocation type and Value MemoryCard
                    // fails the three FileDirectory entries on the prefix and the ExportLocation
                    // Internal entry on the value, then matches the fifth entry and becomes
                    // SelectAtRuntime.
                    if (ConvertLocationParameter(parameter, tuple.Item1, tuple.Item2, tuple.Item3))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        private bool ConvertLocationParameter(XElement actionParameter, string targetTypeName, string targetAssemblyName, string targetName)
        {
            XAttribute xName = actionParameter.Attribute("Name");
            XAttribute xValue = actionParameter.Attribute("Value");
            // Both Name and Value must exist, or NullReferenceException is thrown. Because the
            // check uses StartsWith, a Name may continue past the type name and still match.
            if (!xName.Value.StartsWith(targetTypeName) || xValue.Value != targetName)
            {
                return false;
            }

            // A value already set to SelectAtRuntime matches no entry, so a second run leaves it
            // unchanged.
            xValue.Value = "SelectAtRuntime";
            return true;
        }
    }
}
