/*
 * Removes old Trend data from screen XAML, and the matching items and files from the project.
 * ConvertXaml stores the last dot-separated segment of each TrendData element's Name in entities
 * and deletes those elements. ConvertProject then selects project items whose action-item
 * attribute value is in that list, so it finds nothing unless ConvertXaml has already run on the
 * same instance. Matching items are removed from the project along with their files, their .bak
 * copies and the historian loader file, while cross-reference and type-reference files are deleted
 * as a whole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.2.97")]
    internal class XamlVeryOldTrendsConverter : XamlConverter
    {
        private const string TrendTypeName = "Trend";
        private const string TrendNamespace = "Peldevio.ApplicationFramework.Controls.Controls";
        private const string TrendAssembly = "Controls";
        private const string DataLoggerNameAttribute = "DataLoggerName";

        /// <summary>
        /// ConvertXaml only adds to this list and ConvertProject reads it, and duplicates are kept.
        /// </summary>
        private readonly IList<string> entities = new List<string>();
 
        protected override bool ConvertCrossReferenceFiles(IEnumerable<string> projectReferenceFiles)
        {
            return DeleteFiles(projectReferenceFiles);
        }

        protected override bool ConvertTypeReferenceFiles(IEnumerable<string> referenceFiles)
        {
            return DeleteFiles(referenceFiles);
        }

        protected override bool ConvertProject(string projectFilePath, XDocument project)
        {
            var projectDir = projectFilePath;
            var items = project.Descendants(OldNamesProject.Item);
            // Keeps items that have a file name outside UpgradeBackups and whose action-item value
            // was recorded: with entity "Trend1", an item carrying that value is selected.
            var programmableItems = items
                .Select(e => new
                {
                    Item = e,
                    ItemName = e.Attribute(FileName)
                })
                .Select(e => new
                {
                    e.Item,
                    e.ItemName,
                    Attribute = e.Item.Attribute(OldNamesProject.ActionItemControlAttribute)
                })
                .Where(e => e.ItemName != null &&
                            !e.ItemName.Value.Contains("UpgradeBackups") &&
                            e.Attribute != null &&
                            entities.Contains(e.Attribute.Value))
                .Select(e => e.Item);

            // The query is lazy, so it is evaluated again on each enumeration, here by Count.
            if (programmableItems.Count() == 0)
                return false;

            IEnumerable<XElement> elements = programmableItems;
            // ToList captures the paths now, before ReplaceItems removes the elements they come
            // from.
            var fileNames = elements
                .Select(e => new
                {
                    Element = e,
                    AttributeName = e.Attribute(FileName),
                })
                .Where(e => e.AttributeName != null)
                .Select(e => Path.Combine(projectDir, e.AttributeName.Value))
                .ToList();


            RemoveLoaderFiles(projectDir);
            RemoveBackupFiles(fileNames);
            ReplaceItems(elements);

            return true;
        }

        protected override bool ConvertXaml(XDocument document)
        {
            var elements = FindElements(document, OldNamesScreenWindows.TrendData,
                OldNamesScreenWindows.XmlNameSpaceOld, OldNamesScreenWindows.ControlNamespaceOld);

            if (elements.Count() == 0)
                return false;
            foreach (
                var element in
                    elements.Reverse()
                        .ToArray()) // Reverse because after an element delete we lose the element reference and the second iteration fail to get the .Value
            {
                // The loop body runs at most once, since childElement is set to null at its end.
                var childElement = element.Attribute(OldNamesScreenWindows.Name);
                while (childElement != null)
                {
                    string value = childElement.Value;
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Only the last segment is kept, so "Screen.Trend1" is recorded as
                        // "Trend1".
                        if (value.Contains(@"."))
                        {
                            entities.Add(value.Split('.').Last());
                        }
                        else
                        {
                            entities.Add(value);
                        }

                        // Elements with a missing or empty Name are neither recorded nor removed.
                        element.Remove();
                    }

                    childElement = null;
                }
            }

            return true;
        }

        private void ReplaceItems(IEnumerable<XElement> items)
        {
            // Each Count runs the query over the project again, so a removed item drops out and
            // the loop stops once no matching item remains.
            while (items.Count() > 0)
            {
                items.First().Remove();
            }
        }

        private void RemoveBackupFiles(IEnumerable<string> fileNames)
        {
            foreach (var fileName in fileNames)
            {
                DeleteFileSafe(fileName);
                // The .bak sibling of each file is deleted too, so "T1.xaml" also removes
                // "T1.bak".
                var backupFileName = Path.ChangeExtension(fileName, @"bak");
                DeleteFileSafe(backupFileName);
            }
        }

        private void RemoveLoaderFiles(string projectDir)
        {
            var fileName = Path.Combine(projectDir, @"Historian.loader.txt");
            DeleteFileSafe(fileName);
        }
    }
}
