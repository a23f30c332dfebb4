/*
 * Rewrites serialized project XML so its object actions match a newer layout, editing the tree in
 * place and saving it back when a file path is known. Convert takes the project file's directory
 * and loads each ObjectActions.xml there. A document is passed on only when it embeds an
 * ObjectActions file whose root action is named like a GlobalActions file. UpdateActionDocument
 * then renames firmware actions to GlobalActions.objectActionsml. For Tags.peldevio files or
 * path-less documents it also renames ProjectFiles firmware actions to FilePath, adds a
 * storage-location parameter to reload actions and retypes the Print file name parameter.
 */
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Convert needed file related object actions
    /// </summary>
    internal class UpdateFilesRelatedActionConverter : IProjectConverter
    {
        private const string Browse = "Browse";
        private const string USB = "USB";
        private const string Tools = "Tools";
        private const string Actions = "Actions";
        private const string ActionParameterInfo = "ActionParameterInfo";
        private const string ActionParameterInfoElement = "ActionParameterInfo";
        private const string FilePath = "FilePath";
        private const string AppData = "AppData";
        private const string ProjectFiles = "ProjectFiles";
        private const string alwaysShowStorageSelector = "alwaysShowStorageSelector";
        private const string ParameterName = "ParameterName";
        private const string ParameterTypeString = "ParameterTypeString";
        private const string Name = "Name";
        private const string Position = "Position";
        private const string Object = "Object";
        private const string Value = "Value";
        private const string FileDirectory = "fileDirectory";
        private const string CSVFileDirectory = "csvFileDirectory";
        private const string UserAccountLocationParameter = "userAccountLocationParameter";
        private const string primitiveValue = "primitive.value";
        private const string type = "type";
        private const string TagName = "TagName";
        /// <summary>
        /// XML namespace of the serializer's type attributes, read on the Print parameter's Object
        /// element and written on new ActionParameterInfo elements.
        /// </summary>
        private const string SerializerNamespace = "urn:Peldevio.ApplicationFramework.Serializer";

        private const string Peldevio_ApplicationFramework_Tools_Action_ActionParameterInfo = "Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.53.65534.1, Culture=neutral, PublicKeyToken=null";
        private const string System_String = "System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        private const string Peldevio_ApplicationFramework_Interfaces_ExportLocation = "Peldevio.ApplicationFramework.Interfaces.ExportLocation, InterfacesCF, Culture=neutral, PublicKeyToken=null";
        private const string System_Boolean = "System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        private const string False = "False";
        private const string DecideAtRuntime = "DecideAtRuntime";
        /// <summary>
        /// File name that, like an empty path, turns on the device, reload and print rewrites in
        /// UpdateActionDocument.
        /// </summary>
        private const string Tags_peldevio = "Tags.peldevio";
        private const string generateReportAction = "generateReportAction";
        private const string ImportUsers = "ImportUsers";
        private const string ExportUsers = "ExportUsers";
        private const string Import_user_accounts = "Import user accounts";
        private const string Export_user_accounts = "Export user accounts";
        private const string Print = "Print";
        private const string Save = "Save";
        private const string Copy_Log_To_Usb_Memory = "Copy Log To Usb Memory";
        private const string exportDebugLogAction = "exportDebugLogAction";

        public void Convert(ProjectConversionContext context)
        {
            // Only the directory of the project file is used; the project file itself is not read
            // here.
            var projectDirectoryPath = Path.GetDirectoryName(context.FilePath);
            this.ConvertObjectActionDocument(projectDirectoryPath);
        }

        /// <summary>
        /// Converts every object action file in the given directory,
        /// or the given document when no directory is given.
        /// </summary>
        /// <param name="directoryPath">Project directory</param>
        /// <param name="document">Document to convert instead of the loaded files</param>
        /// <returns>Always true</returns>
        internal bool ConvertObjectActionDocument(string directoryPath, XDocument document = null)
        {
            if (!string.IsNullOrEmpty(directoryPath))
            {
                // The pattern has no wildcard and EnumerateFiles defaults to the top directory
                // only, so only a file named exactly ObjectActions.xml directly in that directory
                // is converted.
                foreach (var filePath in Directory.EnumerateFiles(directoryPath, "ObjectActions.xml"))
                {
                    this.ConvertObjectActionFile(filePath, document);
                }
            }
            else
            {
                // With no directory, the supplied document is converted in memory; the empty path
                // makes UpdateActionDocument run every rewrite and skip saving.
                this.ConvertObjectActionFile(string.Empty, document);
            }

            // The result does not depend on the work above; load or save failures surface as
            // exceptions from those calls instead.
            return true;
        }

        private XDocument ConvertObjectActionFile(string filepath = null, XDocument document = null)
        {
            string[] whitelisted_files = { "ObjectActions.xml", "ObjectActions.objectActionsml" };
            var doc = document != null ? document : XDocument.Load(filepath, LoadOptions.PreserveWhitespace);
            // Takes elements whose relativeUri names an embedded ObjectActions file and reads the
            // name of the ObjectAction under their RootObject child; the query is lazy and runs
            // inside the check below.
            var EmbeddedActions = doc.Descendants().Where(y => whitelisted_files.Contains((string)y.Attribute("relativeUri"))).Select(x => (string)x.Element("RootObject").Element("ObjectAction").Attribute("name"));
            var AllActions = new[] { "GlobalActions.objectActionsml", "GlobalActions.xml" };
            // Example: an element with relativeUri="ObjectActions.xml" whose
            // RootObject/ObjectAction has name="GlobalActions.xml" passes; a document whose
            // embedded action has any other name is returned unchanged and not saved.
            if (AllActions.Any(a => EmbeddedActions.Contains(a)))
            {
                this.UpdateActionDocument("ObjectActions.xml", "GlobalActions.objectActionsml", doc, filepath);
            }
            // The same instance is returned, possibly modified; the caller in this class ignores
            // it.
            return doc;
        }

        private void ConvertDeviceActions(XDocument document)
        {
            // Example: an action under relativeUri="ProjectFiles" named Install is renamed
            // FilePath, while one named Reboot keeps its name.
            foreach (var action in this.GetActions(document, ProjectFiles))
            {
                this.SetDeviceObjectFileNames(FilePath, action);
            }
        }

        private void UpdateActions(string fileName, string name, XDocument xdoc)
        {
            // With the only caller's arguments, firmware actions embedded under relativeUri
            // ObjectActions.xml or Actions get the name GlobalActions.objectActionsml; null
            // entries from GetActions are skipped by SetDeviceObjectFileNames.
            var source1 = this.GetActions(xdoc, fileName);
            var source2 = this.GetActions(xdoc, "Actions");
            foreach (var action in source1.Concat(source2))
            {
                this.SetDeviceObjectFileNames(name, action);
            }
        }

        private void ConvertBrowseAction(XDocument document)
        {
            // Candidates are picked by type and then split by name below, so an action of type
            // ReloadAreaMap named Reloading gets the Reloading parameter list.
            var actions = document.Descendants().Where(a => a.Name.LocalName == "ObjectAction" && ((string)a.Attribute("type") == "Reloading" || (string)a.Attribute("type") == "ReloadAreaMap"));
            if (actions.Any())
            {
                // Both calls change the same document in place; the reassignment only receives
                // that same instance back.
                document = this.UpdateObjectActionDocument(document, "Reloading", actions.Where(a => (string)a.Attribute("name") == "Reloading"));
                document = this.UpdateObjectActionDocument(document, "ReloadAreaMap", actions.Where(a => (string)a.Attribute("name") == "GenerateMap"));
            }
        }

        private XDocument UpdateObjectActionDocument(XDocument document, string name, IEnumerable<XElement> objectActionList)
        {
            var xns = XNamespace.Get(SerializerNamespace);

            foreach (var action in objectActionList)
            {
                // Only the first GenericList.value whose name equals the action's list name is
                // used; actions without one are skipped.
                var parameterList = action.Descendants().FirstOrDefault(s => s.Name.LocalName == "GenericList.value" && (string)s.Attribute("name") == name);
                if (parameterList != null)
                {
                    // Repeated runs add nothing: a list that already holds an un-namespaced
                    // ActionParameterInfo_INTERNALIZATION_ONLY child is left as is.
                    if (!parameterList.Elements("ActionParameterInfo_INTERNALIZATION_ONLY").Any())
                    {
                        // The new parameter is userAccountLocationParameter of type ExportLocation
                        // at position AppData with an empty value, and it nests a second wrapper
                        // holding a Boolean parameter set to False.
                        var actionParameterInfo = new XElement("ActionParameterInfo_INTERNALIZATION_ONLY", new XElement("ActionParameterInfo", new XAttribute(xns + "type", "Peldevio.ApplicationFramework.Tools.Action"), new XAttribute("parameterName", "userAccountLocationParameter"), new XAttribute("parameterTypeString", "Peldevio.ApplicationFramework.Interfaces.ExportLocation, InterfacesCF, Culture=neutral, PublicKeyToken=null"), new XAttribute("position", "AppData"), new XAttribute("value", string.Empty),
                                                              new XElement("ActionParameterInfo_INTERNALIZATION_ONLY", new XElement("ActionParameterInfo", new XAttribute(xns + "type", "System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), new XAttribute("value", "False")))));
                        parameterList.Add(actionParameterInfo);
                    }
                }
            }
            return document;
        }

        private void ConvertPrintAction(XDocument document)
        {
            // Only the first child named Print across all ObjectAction elements is converted;
            // later Print elements keep their type.
            var printAction = document.Descendants().Where(a => a.Name.LocalName == "ObjectAction").SelectMany(a => a.Elements()).FirstOrDefault(a => (string)a.Attribute("name") == "Print");
            // The parameter is matched only while still typed System.String, so a second run finds
            // nothing to change.
            var saveAction = printAction?.Descendants().FirstOrDefault(s => s.Name.LocalName == "ActionParameterInfo" && (string)s.Attribute("parameterName") == "Print.FileName" && (string)s.Attribute("primitive.value.type") == "System.String");
            if (saveAction != null)
            {
                saveAction.SetAttributeValue("parameterTypeString", "Peldevio.ApplicationFramework.Tools.ObjectActions.DirectoryObjectPathChooser+ParameterWrapper, Tools");
                saveAction.SetAttributeValue("primitive.value.type", "Peldevio.ApplicationFramework.Tools.ObjectActions.DirectoryObjectPathChooser+ParameterWrapper, Tools");
                // The type attribute is looked up in the serializer namespace.
                var primitiveValue = saveAction.Descendants().FirstOrDefault(s => s.Name.LocalName == "Object" && (string)s.Attribute(XName.Get("type", SerializerNamespace)) == "System.String" && (string)s.Attribute(XName.Get("Name")) == "primitive.value");
                // The inner Object is optional; without it only the two attributes on the
                // ActionParameterInfo change.
                if (primitiveValue != null)
                {
                    primitiveValue.SetAttributeValue(XName.Get("type", SerializerNamespace), "Peldevio.ApplicationFramework.Tools.ObjectActions.DirectoryObjectPathChooser+ParameterWrapper, Tools");
                    primitiveValue.SetAttributeValue("parameterTypeString", "Peldevio.ApplicationFramework.Tools.ObjectActions.DirectoryObjectPathChooser+ParameterWrapper, Tools");
                }
            }
        }

        /// <summary>
        /// fileName selects embedded actions by relativeUri, and name is the new action name
        /// written by SetDeviceObjectFileNames.
        /// </summary>
        private void UpdateActionDocument(string fileName, string name, XDocument xdoc, string path = null)
        {
            // Device, reload and print rewrites run only for a file named Tags.peldevio or for an
            // in-memory document with no path. Directory scans only ever pass files named
            // ObjectActions.xml, so those files get only the rename in UpdateActions.
            if (Path.GetFileName(path) == Tags_peldevio || string.IsNullOrEmpty(path))
            {
                this.ConvertDeviceActions(xdoc);
                this.ConvertBrowseAction(xdoc);
                this.ConvertPrintAction(xdoc);
            }

            // This rename runs for every document reaching this method, whatever its path.
            this.UpdateActions(fileName, name, xdoc);

            // A known path is overwritten with the converted tree; in-memory documents stay with
            // the caller.
            if (!string.IsNullOrEmpty(path))
            {
                xdoc.Save(path);
            }
        }

        private IEnumerable<XElement> GetActions(XDocument document, string name)
        {
            // Yields one entry per element whose relativeUri equals name; the entry is null when
            // RootObject or its ObjectAction child is missing.
            var source = document.Descendants().Where(d => (string)d.Attribute("relativeUri") == name);
            return source.Select(d => d.Element("RootObject")?.Element("ObjectAction"));
        }

        private void SetDeviceObjectFileNames(string fileName, XElement action)
        {
            // The conditional gives a null value for a null action instead of throwing; the early
            // return below then ends the call.
            var value = (string)(action != null ? action.Attribute("name") : null);
            if (action == null)
            {
                return;
            }
            string[] source = new string[]
            {
                "UpdateFirmware",
                "Install",
                "RestoreFirmware"
            };
            // Only actions named UpdateFirmware, Install or RestoreFirmware are renamed, matched
            // case-sensitively; a missing name fails Contains and leaves the action untouched.
            if (!source.Contains(value))
            {
                return;
            }
            action.SetAttributeValue("name", fileName);
        }
    }
}
