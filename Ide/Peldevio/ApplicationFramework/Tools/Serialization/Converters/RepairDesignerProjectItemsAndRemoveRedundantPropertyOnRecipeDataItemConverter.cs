/*
 * Upgrades a project document and the designer files it points to. ConvertProject walks the
 * record-set project items. It collects the designer paths of recipe, data logger and project
 * manager items, and it retargets one options type name in place. RepairConfigurationFileSchema
 * then loads each collected designer file and runs ConvertDesigner on it. It saves the file only
 * when that call reports a change. The returned flag covers only the project document, not the
 * designer files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.20.2094")]
    internal sealed class RepairDesignerProjectItemsAndRemoveRedundantPropertyOnRecipeDataItemConverter : XamlConverter
    {
        private const string Peldevio = "urn:Peldevio.ApplicationFramework.Serializer";
        private const string RecipeDesignerProjectItem = "Peldevio.ApplicationFramework.Tools.Recipe.RecipeDesignerProjectItem, ToolsIde, Version=2.20.2041.0, Culture=neutral, PublicKeyToken=null";
        private const string DataLoggerDesignerProjectItem = "Peldevio.ApplicationFramework.Tools.DataLogger.DataLoggerDesignerProjectItem, ToolsIde, Version=2.20.2041.0, Culture=neutral, PublicKeyToken=null";
        private const string ProjectManagerDesignerProjectItem = "Peldevio.ApplicationFramework.Tools.ProjectManager.DesignerProjectItem, ToolsIde, Version=2.20.2041.0, Culture=neutral, PublicKeyToken=null";

        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            var projectChange = false;
            var designerFiles = new List<string>();
            // Only ProjectItem elements under a RecordSets element inside an outer ProjectItem are
            // visited. Items without a type attribute are skipped.
            foreach (var recordSet in document.Descendants(XName.Get("ProjectItem")).Descendants(XName.Get("RecordSets")).Descendants(XName.Get("ProjectItem")))
            {
                // The type is read from an attribute in the XAML namespace, not from an
                // unqualified attribute.
                var typeSetting = recordSet.Attribute(XName.Get(XmlConverterManager.TypeAttributeName, "http://schemas.microsoft.com/winfx/2006/xaml"));
                if (typeSetting == null)
                {
                    continue;
                }

                // The comparisons are ordinal and exact. A type string with a different version or
                // token will not match and will not be collected.
                if (typeSetting.Value == RecipeDesignerProjectItem ||
                    typeSetting.Value == DataLoggerDesignerProjectItem ||
                    typeSetting.Value == ProjectManagerDesignerProjectItem)
                {
                    // A matched item must carry a DesignerPath attribute. The path is relative to
                    // folderPath and is combined with it later.
                    designerFiles.Add(recordSet.Attribute(XName.Get("DesignerPath")).Value);
                }

                // A designer item also falls through to this check, but it cannot equal this name,
                // so it is skipped here.
                if (!(typeSetting.Value == "Peldevio.ApplicationFramework.Tools.DataLogger.AccumulatedProcessVariableOptions, ToolsCFG, Version=2.19.2041.0, Culture=neutral, PublicKeyToken=null"))
                {
                    continue;
                }

                // Only the type attribute is rewritten; the element's other content stays as it
                // was.
                typeSetting.Value = "Peldevio.ApplicationFramework.Tools.Serialization.AccumulatedProcessVariableOptions, AdditionalToolsCF, Version=2.19.2041.0, Culture=neutral, PublicKeyToken=null";
                projectChange = true;
            }

            // Runs after the loop, so every designer path is known before any designer file is
            // opened.
            RepairConfigurationFileSchema(folderPath, designerFiles);
            return projectChange;
        }

        /// <summary>
        /// Writes the document to the file without checking characters
        /// </summary>
        /// <param name="filePath">Document file path</param>
        /// <param name="document">Document</param>
        private static void WriterWithoutEncoding(string filePath, XDocument document)
        {
            // With character checking off, characters outside the XML range that were loaded are
            // written back without an exception.
            using (var writer = XmlWriter.Create(filePath, new XmlWriterSettings() { CheckCharacters = false }))
            {
                document.Save(writer);
            }
        }

        /// <summary>
        /// Loads the document from the file without checking characters
        /// </summary>
        /// <param name="filePath">Document file path</param>
        /// <returns>Document</returns>
        private static XDocument LoadWithoutEncoding(string filePath)
        {
            var readerSettings = new XmlReaderSettings() { CheckCharacters = false };
            using (var reader = XmlReader.Create(filePath, readerSettings))
            {
                // Moves the reader past any nodes before the root element before the load.
                reader.MoveToContent();
                return XDocument.Load(reader, LoadOptions.PreserveWhitespace);
            }
        }

        private void RepairConfigurationFileSchema(string folderPath, IEnumerable<string> designerFiles)
        {
            foreach (var filePath in designerFiles.Select(a => Path.Combine(folderPath, a)))
            {
                var document = LoadWithoutEncoding(filePath);
                // Unchanged designer files are not rewritten on disk.
                if (ConvertDesigner(folderPath, document))
                {
                    WriterWithoutEncoding(filePath, document);
                }
            }
        }

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            var documentChange = false;
            // Removes Space from every RecordLogSchemaTime element that has it. A file where no
            // element has it reports false and is not saved.
            foreach (var recordLogSchemaTimePropertyWithSpace in document.Descendants("RecordLogSchemaTime").Where(a => a.Attribute("Space") != null))
            {
                var timeSchema = recordLogSchemaTimePropertyWithSpace.Attribute("Space");
                if (timeSchema != null)
                {
                    timeSchema.Remove();
                    documentChange = true;
                }
            }
            return documentChange;
        }
    }
}
