/*
 * Migrates projects older than version 12.0 by moving event-table data from legacy CSV files into
 * driver XML files, then hands those files to CanControllerSplitter. Convert first collects the
 * driver files whose target prog id matches. It then scans the screen templates and builds one
 * expected handler per function entry that references one of those drivers. SplitEventTables fills
 * the handlers from the legacy EventTableScreen_ files, writes handler attributes onto matching
 * TemplateRoot elements, merges arguments into the other template roots, saves each driver file
 * and finally deletes the legacy files. The handler list and the current driver name are instance
 * state shared by these steps, so the steps must run in the order Convert uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.Extensions.Project;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.CanController;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    internal class CanControllerConverter : IProjectConverter
    {
        private const string Vendor = "ToolsCF";
        private const string TargetProgId = "Peldevio.ApplicationFramework.Tools.OpcClient";

        /// <summary>
        /// Resolved lazily; only its FileExtension is read, to find driver files in the project
        /// folder.
        /// </summary>
        private readonly ILazy<IBrandService> brand;

        /// <summary>
        /// Set in the constructor to hold TargetProgId alone; a driver file is converted only if
        /// its TargetProgId is in this list.
        /// </summary>
        private readonly string[] driverList;

        /// <summary>
        /// Shared by AddEventExpression, Split, RemoveEventExpression and the splitter; replaced
        /// with a new list at the start of every Convert call, so handlers from earlier runs do not
        /// accumulate.
        /// </summary>
        private IList<CanControllerHandler> expectedHandlers;

        private ProjectConversionContext context;

        /// <summary>
        /// Name, without extension, of the driver file being processed; set in SplitEventTables and
        /// read by Split to limit attribute writes to that file's handlers.
        /// </summary>
        private string currentDriverFileName;

        private readonly CanControllerSplitter canControllerSplitter;

        /// <summary>
        /// Resolves the brand service lazily from the service container, so the service is fetched
        /// only when driver files are listed.
        /// </summary>
        public CanControllerConverter()
            : this(ServiceContainerCF.GetServiceLazy<IBrandService>())
        {
        }

        public CanControllerConverter(ILazy<IBrandService> brand)
        {
            driverList = new[] { TargetProgId };
            this.brand = brand;

            // Created once per converter and given fresh handlers and context on each Convert
            // call.
            canControllerSplitter = new CanControllerSplitter();
        }

        public void Convert(ProjectConversionContext parameter)
        {
            context = parameter;

            // Reset before the version check, so a skipped project leaves no handlers from a
            // previous call.
            expectedHandlers = new List<CanControllerHandler>();

            // Projects at version 12.0 or later return unchanged; for example, 11.5 is converted
            // and 12.0 is not.
            if (context.XmlDocument.GetVersion() >= new Version(12, 0))
            {
                return;
            }

            var driverFiles = GetDriverFiles();

            // Must run before SplitEventTables, because it fills expectedHandlers, which Split and
            // RemoveEventExpression look up.
            AddEventExpression(Path.Combine(context.ProjectPath, "Templates/Screens"), driverFiles);

            SplitEventTables(driverFiles);

            // The splitter receives the handlers only after SplitEventTables has filled them and
            // merged their arguments.
            canControllerSplitter.CanControllerInformation = (IReadOnlyList<CanControllerHandler>)expectedHandlers;
            canControllerSplitter.ProjectConversionContext = parameter;

            canControllerSplitter.Split(driverFiles);
        }

        /// <summary>
        /// Only files in the project root with the brand's extension are checked; subfolders are
        /// not searched.
        /// </summary>
        private IList<string> GetDriverFiles()
        {
            IList<string> driverFiles = new List<string>();

            foreach (var file in Directory.GetFiles(context.ProjectPath, "*." + brand.Value.FileExtension))
            {
                var driverFileInfo = new DriverFileInfo(file);

                if (driverList.Contains(driverFileInfo.TargetProgId))
                {
                    driverFiles.Add(file);
                }
            }

            return driverFiles;
        }

        private void SplitEventTables(IList<string> driverFiles)
        {
            var deprecatedEventTableFolder = Path.Combine(context.ProjectPath, "Templates/ObjectProperty");

            foreach (var driverFile in driverFiles)
            {
                var xDocument = XDocument.Load(driverFile);
                currentDriverFileName = Path.GetFileNameWithoutExtension(driverFile);

                // Takes TemplateRoot elements only from under the Translator.Document root's Core
                // child; the query is lazy, so Split and the Except call below each enumerate it
                // again.
                var elements = xDocument.Elements("Peldevio.ApplicationFramework.Translator.Document").Elements("Core").Elements("TemplateRoot");

                IList<XElement> removedElements = new List<XElement>();

                if (Directory.Exists(deprecatedEventTableFolder))
                {
                    Split(elements, deprecatedEventTableFolder, ref removedElements);
                }

                // Except leaves only the template roots that Split did not mark, so each root gets
                // either handler attributes or merged arguments, never both.
                RemoveEventExpression(driverFile, elements.Except(removedElements));

                xDocument.Save(driverFile);
            }

            // Legacy files are deleted only after every driver file is processed, because Split
            // rereads the EventTableScreen_ files for each driver file.
            if (Directory.Exists(deprecatedEventTableFolder))
            {
                var deletedFiles = Directory.GetFiles(deprecatedEventTableFolder, "EventTableScreen_*");
                for (var i = 0; i < deletedFiles.Length; i++)
                {
                    File.Delete(deletedFiles[i]);
                }

                deletedFiles = Directory.GetFiles(deprecatedEventTableFolder, "DisplayDataList_Event_*");
                for (var i = 0; i < deletedFiles.Length; i++)
                {
                    File.Delete(deletedFiles[i]);
                }
            }
        }

        private void Split(IEnumerable<XElement> templateRootElements,
                                            string deprecatedEventTableFolder, ref IList<XElement> removedTemplateRootElements)
        {
            // Roots without a BrowseName are left out; ToDictionary throws ArgumentException if
            // two roots share a BrowseName.
            var definedTemplateRts = templateRootElements
                .Where(it => it.Attribute(XmlSerializationConstants.BrowseName) != null)
                .ToDictionary(it => it.Attribute(XmlSerializationConstants.BrowseName).Value, it => it);

            var deprecatedFilesInfo = GetDeprecatedHandlers(Directory.GetFiles(deprecatedEventTableFolder, "EventTableScreen_*"));

            // Every expected handler, whatever its driver file, takes its fields from the first
            // legacy entry with the same tag name; a handler with no such entry keeps its previous
            // values.
            foreach (var expectedHandler in expectedHandlers)
            {
                var eventInfo = deprecatedFilesInfo.FirstOrDefault(info => info.TagName == expectedHandler.TagName);

                if (eventInfo == null)
                {
                    continue;
                }

                expectedHandler.XmlPath = eventInfo.XmlPath;
                expectedHandler.ActionName = eventInfo.ActionName;
                expectedHandler.EventExpression = eventInfo.EventExpression;
                expectedHandler.ExpectedHandlerDataType = eventInfo.ExpectedHandlerDataType;
                expectedHandler.Arguments = eventInfo.Arguments;

                XElement templateRoot;
                // Only a template root whose BrowseName equals the handler's FileName, in the
                // handler's own driver file, is updated and marked as removed, so
                // RemoveEventExpression skips it afterwards.
                if (string.Equals(expectedHandler.DriverFileName, currentDriverFileName) &&
                    definedTemplateRts.TryGetValue(expectedHandler.FileName, out templateRoot))
                {
                    templateRoot.SetAttributeValue(XmlSerializationConstants.ExpectedHandlerId, expectedHandler.SerializedArguments);
                    templateRoot.SetAttributeValue(XmlSerializationConstants.ExpectedHandlerType, expectedHandler.ExpectedHandlerDataType);

                    removedTemplateRootElements.Add(templateRoot);
                }
            }
        }

        private void RemoveEventExpression(string driverFilePath, IEnumerable<XElement> elements)
        {
            foreach (var element in elements)
            {
                // Each remaining element must carry BrowseName and Arguments attributes and match
                // a handler by FileName and driver file name; otherwise Value or First throws.
                var browseName = element.Attribute(XmlSerializationConstants.BrowseName).Value;

                var expectedHandler = expectedHandlers.First(handler =>
                    handler.FileName.Equals(browseName) &&
                    handler.DriverFileName.Equals(Path.GetFileNameWithoutExtension(driverFilePath)));

                var arguments = element.Attribute(XmlSerializationConstants.Arguments).Value;
                // The element's own arguments are merged into the handler first, so the serialized
                // value written back holds both sets.
                expectedHandler.MergeArguments(arguments);

                element.SetAttributeValue(XmlSerializationConstants.Arguments, expectedHandler.SerializedArguments);
                element.SetAttributeValue(XmlSerializationConstants.TableType, expectedHandler.ExpectedHandlerDataType);
            }
        }

        private List<CanControllerHandler> GetDeprecatedHandlers(string[] deprecatedFiles)
        {
            var deprecatedEventTablesInfo = new List<CanControllerHandler>();

            foreach (var deprecatedFile in deprecatedFiles)
            {
                var lines = File.ReadAllLines(deprecatedFile, Encoding.UTF8);
                for (var lineIndex = 1; lineIndex < lines.Length; lineIndex++)
                {
                    if (!lines[lineIndex].StartsWith("ScreenName"))
                    {
                        var splitedParameters = lines[lineIndex].Split(',');
                        // Fields used: 0 is the tag (the part before any colon), 2 the XML path, 3
                        // the action, 4 the expression and 5 to 7 the arguments; lines with fewer
                        // than eight fields are ignored.
                        if (splitedParameters.Length < 8)
                            continue;

                        // For the line Pump:1,x,//Root/Node,Start,(Level,a,b,c the entry gets tag
                        // Pump, path Root/Node, action Start, expression Level and arguments a, b,
                        // c; Replace drops every opening parenthesis, not just the first.
                        var xmlPath = splitedParameters[2].StartsWith("//") ? splitedParameters[2].Substring(2) : splitedParameters[2];
                        var tagName = splitedParameters[0].Split(':')[0];
                        var expression = splitedParameters[4].Replace("(", string.Empty);
                        var actionName = splitedParameters[3];

                        var argumentValues = new string[3];
                        Array.Copy(splitedParameters, 5, argumentValues, 0, 3);
                        var arguments = CanControllerHandler.CreateArguments(argumentValues);

                        deprecatedEventTablesInfo.Add(new CanControllerHandler
                        {
                            TagName = tagName,
                            XmlPath = xmlPath,
                            EventExpression = expression,
                            Arguments = arguments,
                            ExpectedHandlerDataType = BEDATATYPE.DT_DEFAULT
                        });

                        // A non-empty action adds a second, Boolean-typed entry whose tag has
                        // _Event appended, so a template instance whose BrowseName carries that
                        // suffix matches it in Split.
                        if (actionName.IsNotNullOrEmpty())
                        {
                            deprecatedEventTablesInfo.Add(new CanControllerHandler
                            {
                                TagName = tagName + "_Event",
                                XmlPath = xmlPath,
                                EventExpression = expression,
                                ActionName = actionName,
                                Arguments = arguments,
                                ExpectedHandlerDataType = BEDATATYPE.DT_BOOLEAN
                            });
                        }
                    }
                }
            }

            return deprecatedEventTablesInfo;
        }

        private void AddEventExpression(string templateFile, IList<string> driverFiles)
        {
            var xDocument = XDocument.Load(templateFile);
            if (xDocument == null)
            {
                return;
            }

            // Collects the template instance elements that DepthFirstTraverse returns for these
            // type and creator names; instances without a BrowseName are skipped below.
            var templateInstances = XmlTraverserHelper.DepthFirstTraverse(
                xDocument,
                "Peldevio.ApplicationFramework.Common.Extensions.Component.TemplateInstanceCF",
                "InstanceCreator",
                "Peldevio.ApplicationFramework.Common.Creator.TemplateInstanceCreator");

            foreach (var templateInstance in templateInstances)
            {
                var name = templateInstance.Attribute(XmlSerializationConstants.BrowseName);
                if (name == null)
                {
                    continue;
                }

                var browseName = name.Value;

                foreach (var childrenElement in templateInstance.Elements("Children"))
                {
                    foreach (var functionInfo in childrenElement.Elements("Value").Elements("TemplateRoot").Elements("FunctionIndexInfo"))
                    {
                        var ruleScriptElement = functionInfo.Elements("RuleScript").Elements("Value").FirstOrDefault();
                        var fileName = ruleScriptElement?.Attribute("Value")?.Value;

                        var screenTypeElement = functionInfo.Elements("ScreenType").Elements("Value").FirstOrDefault();
                        var driverFileName = screenTypeElement?.Attribute("Value")?.Value;

                        // Only function entries whose ScreenType value equals a driver file name
                        // without extension become handlers, and a missing ScreenType gives null,
                        // which matches no file. The RuleScript value becomes FileName, which
                        // Split and RemoveEventExpression match against a TemplateRoot BrowseName.
                        if (driverFiles.Select(Path.GetFileNameWithoutExtension).Contains(driverFileName))
                        {
                            expectedHandlers.Add(new CanControllerHandler
                            {
                                FileName = fileName,
                                TagName = browseName,
                                DriverFileName = driverFileName
                            });
                        }
                    }
                }
            }
        }
    }
}
