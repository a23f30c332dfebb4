/*
 * Converts a project whose CAN controllers share one configuration file into one controller per
 * port. Each qualifying controller file is copied into two files, named with _1 and _2 suffixes,
 * and the project item list, ActionTable, dtbl and stbl are rewritten to list the two new names in
 * place of the old one. The per-port text settings in a sibling .xcs file become one .cfg file per
 * controller, and the serial settings in Settings.dat get port names and memos from the
 * CanControllerHandler list. The caller must set CanControllerInformation and
 * ProjectConversionContext before calling Split, which drives every other method in sequence and
 * deletes each original file once its copies exist. The handler list is shared state: Split
 * appends a port suffix to each TableKey, and a later step matches on that changed key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.CanController
{
    /// <summary>
    /// CANコントローラの設定ファイルをポートごとのコントローラに分割する
    /// </summary>
    internal class CanControllerSplitter
    {
        /// <summary>interop</summary>
        private const string Interop = "ToolsCF";
        /// <summary>Interop層の名前空間</summary>
        private const string InteropDll = "Peldevio.ApplicationFramework.Tools.OpcClient";
        /// <summary>DataSourceContainerの型名</summary>
        private const string InteropType = "DataSourceContainer";
        /// <summary>UserSettingsタグ内の文字列を取る正規表現</summary>
        private const string RegexUserSettings = "^\\s*UserSettings\\s*=\\s*\"([^\"]*)\"";
        /// <summary>Baudrate設定を解析する正規表現</summary>
        private const string RegexBaudrate = "Baudrate\\s+CAN\\s+([12]),(\\d+)";
        /// <summary>CAN設定テーブルの幅</summary>
        private const int TableWidth = 2;
        /// <summary>Baudrate番号に対応した設定のテーブル</summary>
        private static readonly IList<string> TableIndex = new List<string>
        {
            "BAUDRATE_0",
            "BAUDRATE_1",
            "BAUDRATE_2",
            "BAUDRATE_3",
            "BAUDRATE_4",
            "BAUDRATE_5",
            "BAUDRATE_6",
            "BAUDRATE_7",
            "BAUDRATE_8"
        };
        /// <summary>ブランドサービス</summary>
        private readonly ILazy<IBrandService> brandService;
        /// <summary>CANコントローラ情報</summary>
        private IReadOnlyList<CanControllerHandler> canControllerInformation;
        /// <summary>プロジェクト変換情報</summary>
        private ProjectConversionContext projectConversionContext;

        /// <summary>CANコントローラ情報プロパティ</summary>
        public IReadOnlyList<CanControllerHandler> CanControllerInformation
        {
            get { return canControllerInformation; }
            // Must be assigned before Split, since SplitConfigFiles reads Count without a null
            // check; the same handler objects are later changed in place when their TableKey gets
            // a port suffix.
            set { canControllerInformation = value; }
        }

        /// <summary>プロジェクト変換情報プロパティ</summary>
        public ProjectConversionContext ProjectConversionContext
        {
            // The getter is private, so only this class reads the context; every file path used
            // here is built from its ProjectPath, and the project XML is saved to its FilePath.
            private get { return projectConversionContext; }
            set { projectConversionContext = value; }
        }

        /// <summary>
        /// CANコントローラの設定ファイルを分割するクラスを初期化する
        /// </summary>
        public CanControllerSplitter()
            : this(ServiceContainerCF.GetServiceLazy<IBrandService>())
        {
        }

        /// <summary>
        /// CANコントローラの設定ファイルを分割するクラスを初期化する
        /// </summary>
        /// <param name="brandService">ブランドサービス</param>
        public CanControllerSplitter(ILazy<IBrandService> brandService)
        {
            // Value is read only where the brand's FileExtension is appended to a new controller
            // name.
            this.brandService = brandService;
        }

        /// <summary>
        /// コントローラを分割する
        /// </summary>
        /// <param name="files">コントローラの設定ファイルのリスト</param>
        public void Split(IList<string> files)
        {
            // Both lists are filled by SplitConfigFiles; its test does not depend on the file, so
            // all files go to one list or all to the other.
            IList<string> controllerConfigFiles;
            IList<string> ccControllerConfigFiles;
            SplitConfigFiles(files, out controllerConfigFiles, out ccControllerConfigFiles);

            // Fixed file names under the project folder; each step that uses one of them returns
            // without change when the file does not exist.
            string settingIndexFile = Path.Combine(this.ProjectConversionContext.ProjectPath, "Settings.dat");
            string protocolTableIndexFile = Path.Combine(this.ProjectConversionContext.ProjectPath, "stbl");
            string controlTableIndexFile = Path.Combine(this.ProjectConversionContext.ProjectPath, "dtbl");
            string ioTableIndexFile = Path.Combine(this.ProjectConversionContext.ProjectPath, "ActionTable");

            foreach (string controllerConfigFile in controllerConfigFiles)
            {
                List<string> controllerNames;
                string controllerName;

                // Example: a controller file named Can gives controllerName Can and new names
                // Can_1 and Can_2.
                controllerName = Path.GetFileNameWithoutExtension(controllerConfigFile);
                controllerNames = this.TranslateAllControllerName(controllerName);
                // The Core/Component/Controller element is expected to exist; if it does not,
                // settingsElement is null and GetControllerNameIndex throws on it.
                XElement settingsElement = XDocument.Load(controllerConfigFile)
                    .Traverse("Core", "Component", "Controller")
                    .FirstOrDefault();
                // Each index list has two entries, one per new controller; both are null when the
                // attribute is missing or empty, and CreateControllerFiles then leaves that
                // attribute as copied.
                List<string> settingIndex = this.GetControllerNameIndex(settingsElement, "SettingIndex");
                List<string> controllerNameIndex = this.GetControllerNameIndex(settingsElement, "ControllerNameIndex");
                this.ReplaceControlTableControllerName(controllerNames, controllerConfigFile);
                // The ActionTable file goes to the data-source step and the dtbl file to the
                // IO-table step on the next line; each drops the entries for controllerName and
                // adds entries for both new names.
                this.ReplaceDataSourceActionControllerName(controllerNames, ioTableIndexFile, controllerName);
                this.ReplaceIoTableControllerName(controllerNames, controlTableIndexFile, controllerName);
                // Reads the size of the original file, so it has to run while that file still
                // exists.
                this.ReplaceProtocolTableControllerName(controllerNames, protocolTableIndexFile, controllerConfigFile);
                // Writes one copy per new name into the project folder; it must come before the
                // delete below, which removes the only source of their content.
                this.CreateControllerFiles(controllerNames, settingIndex, controllerNameIndex, controllerConfigFile);
                // Turns the .xcs file beside the original into one .cfg file per new name, with
                // port numbers 2 and 3.
                this.ReplaceTableIndexControllerName(controllerNames, controllerConfigFile);
                // Deleted last, after every step that reads it.
                File.Delete(controllerConfigFile);
            }

            // The TableKey suffix is applied only when at least one file was split, so when no
            // file is split the handlers stay as they were.
            if (controllerConfigFiles.Count > 0)
            {
                foreach (CanControllerHandler information in this.CanControllerInformation)
                {
                    // '_' + PortNumber concatenates as text: TableKey UserAction_Pump with
                    // PortNumber 1 becomes UserAction_Pump_1. The change is made on the shared
                    // handler objects, so each further Split call that splits files appends again.
                    information.TableKey += '_' + information.PortNumber;
                }

                // Must follow the suffix loop, because ReplaceCanSettingController writes the
                // suffixed TableKey into the Memo attributes.
                this.ReplaceCanSettingController(settingIndexFile);
            }

            foreach (string ccControllerConfigFile in ccControllerConfigFiles)
            {
                // Files that are not split keep their own name as the single controller, so one
                // .cfg file is written for each, with port number 2 from index 0.
                this.ReplaceTableIndexControllerName(
                    new List<string> { Path.GetFileNameWithoutExtension(ccControllerConfigFile) },
                    ccControllerConfigFile);
            }
        }

        /// <summary>
        /// 分割する設定ファイル、分割しないCANコントローラの設定ファイルを分離する
        /// </summary>
        /// <param name="files">設定ファイルのリスト</param>
        /// <param name="controllerConfigFiles">分割する設定ファイルのリスト</param>
        /// <param name="ccControllerConfigFiles">分割しないCANコントローラの設定ファイルのリスト</param>
        private void SplitConfigFiles(IList<string> files, out IList<string> controllerConfigFiles, out IList<string> ccControllerConfigFiles)
        {
            controllerConfigFiles = new List<string>();
            ccControllerConfigFiles = new List<string>();
            foreach (string file in files)
            {
                // With no handler information there is nothing to split by, so the file is kept as
                // a single controller.
                if (this.CanControllerInformation.Count == 0)
                {
                    ccControllerConfigFiles.Add(file);
                }
                else if (
                    this.CanControllerInformation.Select(c => c.PortNumber?.LastOrDefault()).Where(e => e.HasValue && e.Value != '\0').Distinct().ToList().Count == TableWidth)
                {
                    // Reached when the handlers' PortNumber values end in exactly TableWidth (two)
                    // distinct characters, ignoring null ports and '\0'. For example, ports ending
                    // in 1 and 2 qualify, while ports all ending in 1, or ending in 1, 2 and 3, do
                    // not.
                    controllerConfigFiles.Add(file);
                }
                else
                {
                    ccControllerConfigFiles.Add(file);
                }
            }
        }

        /// <summary>
        /// ポート番号に対応したコントローラ名のリストを作成する
        /// </summary>
        /// <param name="commonName">共通のコントローラ名</param>
        /// <returns>コントローラ名のリスト</returns>
        private List<string> TranslateAllControllerName(string commonName)
        {
            List<string> controllerNames = new List<string>();

            // Suffixes run from 1 to TableWidth; CreateControllerFiles picks each copy's handlers
            // by comparing the last character of these names with the last character of
            // PortNumber.
            for (int actionNo = 1; actionNo <= TableWidth; actionNo++)
            {
                controllerNames.Add(string.Format("{0}_{1}", commonName, actionNo));
            }

            return controllerNames;
        }

        /// <summary>
        /// プロジェクトのコントローラ項目を分割後のコントローラに置換する
        /// </summary>
        /// <param name="controllerNames">コントローラ名のリスト</param>
        /// <param name="controllerConfigFile">コントローラの設定ファイル</param>
        private void ReplaceControlTableControllerName(List<string> controllerNames, string controllerConfigFile)
        {
            // First throws InvalidOperationException when the project has no Item named
            // Controllers, and Element returns null when that item lacks a ContainerStoreKey
            // child, so the project document must contain both.
            XElement propertyIndexElement = this.ProjectConversionContext.XmlDocument
                .Traverse("Project", "Items", "Item")
                .First(delegate (XElement xElement)
                {
                    XAttribute element = xElement.Attribute("Name");
                    string elementValue = element == null ? null : element.Value;
                    return elementValue == "Controllers";
                })
                .Element("ContainerStoreKey");

            // Entries are matched on the bare file name with extension, compared case-sensitively.
            string fileName = Path.GetFileName(controllerConfigFile);
            propertyIndexElement.Elements()
                .Where(delegate (XElement xElement)
                {
                    XAttribute attribute = xElement.Attribute("FileName");
                    string attributeValue = attribute == null ? null : attribute.Value;
                    return attributeValue == fileName;
                })
                .Remove();

            foreach (string actionName in controllerNames)
            {
                propertyIndexElement.Add(this.CreateNewControlProtocolTableElement(actionName));
            }

            // The whole project document is saved for each controller, so changes made for earlier
            // controllers are already on disk if a later one fails.
            this.ProjectConversionContext.XmlDocument.Save(this.ProjectConversionContext.FilePath);
        }

        /// <summary>
        /// コントローラのエレメントを作成する
        /// </summary>
        /// <param name="actionName">コントローラ名</param>
        /// <returns>コントローラのエレメント</returns>
        private XElement CreateNewControlProtocolTableElement(string actionName)
        {
            // The new item records the controller type, the new name and a file name built from
            // the name plus the brand's FileExtension, the same name CreateControllerFiles uses
            // for the file it writes.
            return new XElement(
                XmlSerializationConstants.UserAction,
                new XAttribute(
                    XNamespace.Get(XmlSerializationConstants.XsiSchemaInstanceNS).GetName(XmlSerializationConstants.XSI_TYPE),
                    typeof(ControllerProjectItem).AssemblyQualifiedName),
                new XAttribute(XmlSerializationConstants.UserActionType, typeof(DataSourceContainer).AssemblyQualifiedName),
                new XAttribute(XmlSerializationConstants.ControllerName, actionName),
                new XAttribute(XmlSerializationConstants.USER_ACTION_FILE_NAME, actionName + this.brandService.Value.FileExtension),
                new XAttribute(
                    XmlSerializationConstants.Xmlns,
                    XmlSerializationConstants.XsiSchemaInstanceNS));
        }

        /// <summary>
        /// データソースアクションテーブルのコントローラ名を置換する
        /// </summary>
        /// <param name="controllerNames">コントローラ名のリスト</param>
        /// <param name="dataSourceActionFile">データソースアクションテーブルのファイル</param>
        /// <param name="controllerName">置換前のコントローラ名</param>
        private void ReplaceDataSourceActionControllerName(List<string> controllerNames, string dataSourceActionFile, string controllerName)
        {
            // This table is optional; without the file the step does nothing.
            if (File.Exists(dataSourceActionFile) == false)
            {
                return;
            }

            var dom = XDocument.Load(dataSourceActionFile);
            // If the root lacks this element, dataSoureActionTable is null and the next call
            // throws.
            XElement dataSoureActionTable = dom.Root.Element("DataSoureActionTable");
            // Entries are matched on their whole text value, so every entry equal to the old name
            // is removed, not only the first.
            dataSoureActionTable.Elements()
                .Where(delegate (XElement xElement) { return xElement.Value == controllerName; })
                .Remove();
            foreach (string actionName in controllerNames)
            {
                // New entries are appended at the end of the table, not at the position of the
                // removed one.
                dataSoureActionTable.Add(new XElement("DataSoureAction", actionName));
            }

            dom.Save(dataSourceActionFile);
        }

        /// <summary>
        /// IOテーブルのコントローラ名を置換する
        /// </summary>
        /// <param name="controllerNames">コントローラ名のリスト</param>
        /// <param name="ioTableFile">IOテーブルのファイル</param>
        /// <param name="controllerName">置換前のコントローラ名</param>
        private void ReplaceIoTableControllerName(
            List<string> controllerNames,
            string ioTableFile,
            string controllerName)
        {
            if (File.Exists(ioTableFile) == false)
            {
                return;
            }

            var dom = XDocument.Load(ioTableFile);
            XElement ioActionTable = dom.Root;
            // Only the first entry whose ContainerStoreKey equals the old name serves as the
            // template; any later entries with the same key stay in the file.
            XElement templateElement = ioActionTable.Elements()
                .Where(delegate (XElement xElement)
                {
                    return xElement.Attribute("ContainerStoreKey")?.Value == controllerName;
                })
                .FirstOrDefault();
            // A table without the old controller is left as it is, and the file is not rewritten.
            if (templateElement == null)
            {
                return;
            }

            foreach (string actionName in controllerNames)
            {
                // The template is still attached while its attributes are copied; LINQ to XML
                // clones attributes that already have a parent, so the template keeps its own.
                ioActionTable.Add(this.CreateNewIoActionTableElement(actionName, templateElement));
            }

            // Removed only after both copies were built from it; the new entries sit at the end of
            // the root.
            templateElement.Remove();
            dom.Save(ioTableFile);
        }

        /// <summary>
        /// IOテーブルのコントローラのエレメントを作成する
        /// </summary>
        /// <param name="actionName">コントローラ名</param>
        /// <param name="templateElement">属性の複製元のエレメント</param>
        /// <returns>IOテーブルのコントローラのエレメント</returns>
        private XElement CreateNewIoActionTableElement(string actionName, XElement templateElement)
        {
            // Copies six named attributes from the template and replaces ContainerStoreKey with
            // the new name; a null from a missing attribute is ignored by the XElement
            // constructor, and attributes not in this list are dropped.
            return new XElement(
                XmlSerializationConstants.IO_ACTION,
                new XAttribute("ContainerStoreKey", actionName),
                templateElement.Attribute("StoreIoTypeName"),
                templateElement.Attribute("ContainerTypeName"),
                templateElement.Attribute("xmlns"),
                templateElement.Attribute("IoTypeName"),
                templateElement.Attribute("Address"),
                templateElement.Attribute("Length"));
        }

        /// <summary>
        /// プロトコルテーブルのコントローラ名を置換する
        /// </summary>
        /// <param name="controllerNames">コントローラ名のリスト</param>
        /// <param name="protocolTableFile">プロトコルテーブルのファイル</param>
        /// <param name="controllerConfigFile">置換前のコントローラの設定ファイル</param>
        private void ReplaceProtocolTableControllerName(List<string> controllerNames, string protocolTableFile, string controllerConfigFile)
        {
            if (File.Exists(protocolTableFile) == false)
            {
                return;
            }

            var dom = XDocument.Load(protocolTableFile);
            // A root without ControlProtocolTable leaves dataSourceElement null, and the next call
            // throws.
            XElement dataSourceElement = dom.Root.Element("ControlProtocolTable");
            dataSourceElement.Elements()
                .Where(delegate (XElement xElement)
                {
                    return xElement.Attribute("FileName")?.Value == Path.GetFileName(controllerConfigFile);
                })
                .Remove();
            // Both new entries record this length, which is the size of the original file, not of
            // the copies written later; FileInfo.Length throws if the file is already gone.
            long length = new FileInfo(controllerConfigFile).Length;
            foreach (string actionName in controllerNames)
            {
                dataSourceElement.Add(this.CreateControlProtocolTableElement(actionName, length));
            }

            dom.Save(protocolTableFile);
        }

        /// <summary>
        /// プロトコルテーブルのエレメントを作成する
        /// </summary>
        /// <param name="actionName">コントローラ名</param>
        /// <param name="length">ファイルサイズ</param>
        /// <returns>プロトコルテーブルのエレメント</returns>
        private XElement CreateControlProtocolTableElement(string actionName, long length)
        {
            // The time stamp is the current UTC time in CONTROLLER_TIME_FORMAT, taken separately
            // for each entry; the file name matches the one CreateControllerFiles writes for the
            // same controller.
            return new XElement(
                XmlSerializationConstants.CONTROLLER,
                new XAttribute(XmlSerializationConstants.CONTROLLER_FILE_NAME, actionName + this.brandService.Value.FileExtension),
                new XAttribute(XmlSerializationConstants.FILE_TIME_STAMP, DateTime.UtcNow.ToString(XmlSerializationConstants.CONTROLLER_TIME_FORMAT)),
                new XAttribute(XmlSerializationConstants.FILE_LENGTH, length.ToString()));
        }

        /// <summary>
        /// 分割後のコントローラの設定ファイルを作成する
        /// </summary>
        /// <param name="controllerNames">コントローラ名のリスト</param>
        /// <param name="settingIndex">コントローラごとの設定のリスト</param>
        /// <param name="controllerNameIndex">コントローラごとの名前のリスト</param>
        /// <param name="controllerConfigFile">分割前のコントローラの設定ファイル</param>
        private void CreateControllerFiles(List<string> controllerNames, List<string> settingIndex, List<string> controllerNameIndex, string controllerConfigFile)
        {
            // Loaded once and saved unchanged under each new name; each copy is then reloaded as
            // its own document, so edits for one port do not carry over to the next.
            XDocument dom = XDocument.Load(controllerConfigFile);
            // Stops at the shortest list; here all three lists have two entries, so both copies
            // are written.
            for (int index = 0; index < controllerNames.Count && index < settingIndex.Count && index < controllerNameIndex.Count; index++)
            {
                string actionName = controllerNames[index];
                string setting = settingIndex[index];
                string nameIndex = controllerNameIndex[index];
                string actionFile = Path.Combine(this.ProjectConversionContext.ProjectPath, actionName + this.brandService.Value.FileExtension);
                dom.Save(actionFile);
                // Selects the handlers whose PortNumber ends in the same character as actionName;
                // for Can_2 these are the ports ending in 2. The query is evaluated when the
                // protocol names are collected below.
                IEnumerable<CanControllerHandler> canControllers = this.CanControllerInformation
                    .Where(c => c.PortNumber != null && c.PortNumber.Last() == actionName.Last());

                XDocument actionDom = XDocument.Load(actionFile);
                // The copy must contain the controller element, or the next line throws.
                XElement settingsElement = actionDom.Traverse("Core", "Component", "Controller").FirstOrDefault();
                // Each copy's TYPE attribute becomes its own new name, for example Can_1.
                settingsElement.SetAttributeValue(XmlSerializationConstants.TYPE, actionName);
                // A null or empty entry, as returned when the original attribute was missing,
                // keeps the Setting value the copy inherited from the original.
                if (setting.IsNotNullOrEmpty())
                {
                    settingsElement.SetAttributeValue("Setting", setting);
                }

                if (nameIndex.IsNotNullOrEmpty())
                {
                    settingsElement.SetAttributeValue("ControllerName", nameIndex);
                }

                XElement applicationDataSource = settingsElement.Element("ApplicationDataSource");
                // Protocols are filtered only when ApplicationDataSource has children; otherwise
                // the copy keeps its content.
                if (applicationDataSource != null && applicationDataSource.Elements().Any())
                {
                    // Uses only the protocol names of this port's handlers, so each copy keeps
                    // just its own port's protocols.
                    IList<string> canNameList = new List<string>();
                    foreach (CanControllerHandler canController in canControllers)
                    {
                        canNameList.Add(canController.ProtocolName);
                    }

                    var xElements = new List<XElement>();
                    // Matching ControllerProtocol elements are gathered into a list before the
                    // removal below, so the kept elements are not lost when all are detached;
                    // elements without a TYPE attribute are dropped.
                    foreach (XElement xElement in applicationDataSource.Elements("ControllerProtocol").Where(delegate (XElement element) {
                        XAttribute attribute = element.Attribute(XmlSerializationConstants.TYPE);
                        return (attribute == null) ? false : canNameList.Contains(attribute.Value);
                    }))
                    {
                        xElements.Add(xElement);
                    }

                    var elements = xElements;

                    // Removes every ControllerProtocol, kept or not; the kept ones are now
                    // detached and can be re-added without cloning.
                    applicationDataSource.Elements("ControllerProtocol").Remove();

                    foreach (XElement xElement in elements)
                    {
                        // Re-added at the end of ApplicationDataSource, so they move after any
                        // other child elements.
                        applicationDataSource.Add(xElement);
                    }
                }

                // Overwrites the copy saved at the start of this iteration.
                actionDom.Save(actionFile);
            }
        }

        /// <summary>
        /// 設定ファイルを分割後のコントローラごとに作成する
        /// </summary>
        /// <param name="controllerNames">コントローラ名のリスト</param>
        /// <param name="controllerConfigFile">コントローラ設定ファイルのパス</param>
        private void ReplaceTableIndexControllerName(List<string> controllerNames, string controllerConfigFile)
        {
            // The text settings sit beside the controller file with the .xcs extension, while the
            // .cfg files are written into the project folder.
            string settingFile = Path.ChangeExtension(controllerConfigFile, ".xcs");
            if (File.Exists(settingFile) == false)
            {
                return;
            }

            // The lines are held in memory, so the .xcs file can be deleted before the .cfg files
            // are written.
            string[] lines = File.ReadAllLines(settingFile);
            List<string> settingList = this.GetSettings(lines);
            // Deleted even when no UserSettings line is found; in that case no .cfg file is
            // written.
            File.Delete(settingFile);
            for (int index = 0; index < controllerNames.Count && index < settingList.Count; index++)
            {
                // Port numbers start at 2: the first name gets Port2 and the second Port3.
                // Settings are paired with names by position, so the first Baudrate match goes to
                // the name ending in _1.
                this.UpdateIndex(lines, controllerNames[index], index + 2, settingList[index]);
            }
        }

        /// <summary>
        /// コントローラの設定ファイルを書き出す
        /// </summary>
        /// <param name="lines">分割前の設定ファイルの行</param>
        /// <param name="actionName">コントローラ名</param>
        /// <param name="sourceNo">ソース番号</param>
        /// <param name="setting">コントローラの設定</param>
        private void UpdateIndex(string[] lines, string actionName, int sourceNo, string setting)
        {
            // The file is named after the controller with a .cfg extension and is overwritten if
            // it exists.
            string settingFile = Path.Combine(this.ProjectConversionContext.ProjectPath, actionName + ".cfg");
            List<string> settingLines = new List<string>();
            foreach (string line in lines)
            {
                string trimmedLine = line.TrimStart();
                // Every line starting with Port, ignoring case and leading whitespace, is replaced
                // by the same new line; for example, '  port1 COM1' with sourceNo 2 and setting
                // BAUDRATE_3 becomes 'Port2 BAUDRATE_3'.
                if (trimmedLine.StartsWith("Port", StringComparison.InvariantCultureIgnoreCase))
                {
                    settingLines.Add(string.Format("Port{0} {1}", sourceNo, setting));
                }
                else if (trimmedLine.StartsWith("Driver", StringComparison.InvariantCultureIgnoreCase)
                    || trimmedLine.StartsWith("Station", StringComparison.InvariantCultureIgnoreCase)
                    || trimmedLine.StartsWith("Timeout", StringComparison.InvariantCultureIgnoreCase)
                    || trimmedLine.StartsWith("Retry", StringComparison.InvariantCultureIgnoreCase))
                {
                    // These lines are copied with their original indentation; every other line is
                    // left out of the new file.
                    settingLines.Add(line);
                }
            }

            File.WriteAllLines(settingFile, settingLines);
        }

        /// <summary>
        /// CANコントローラのポート設定を分割後のコントローラに合わせて変換する
        /// </summary>
        /// <param name="canSettingFile">CANコントローラの設定ファイル</param>
        private void ReplaceCanSettingController(string canSettingFile)
        {
            if (File.Exists(canSettingFile) == false)
            {
                return;
            }

            XDocument dom = XDocument.Load(canSettingFile);
            // Walks the SerialIO objects under the SerialIOService element; objects without a TYPE
            // attribute are skipped.
            foreach (XElement xElement in dom.Traverse("Peldevio.ApplicationFramework.Tools.SerialIO.SerialIOService", "SerialIO", "Object"))
            {
                XAttribute xAttribute = xElement.Attribute(XmlSerializationConstants.TYPE);
                if (xAttribute == null)
                {
                    continue;
                }

                string tagName = xAttribute.Value;
                // Every handler whose TagName equals the object's TYPE writes its DataType into
                // PortName, so when several match, the last one in the list wins.
                foreach (CanControllerHandler item in this.CanControllerInformation)
                {
                    if (item.TagName != tagName)
                    {
                        continue;
                    }

                    XAttribute portNameAttribute = xElement.Attribute("PortName");
                    if (portNameAttribute == null)
                    {
                        continue;
                    }

                    portNameAttribute.SetValue(item.DataType.ToString());
                }

                // Collected once per object and reused for each setting element below.
                IList<CanControllerHandler> canControllers =
                    this.CanControllerInformation.Where(c => c.TagName == tagName).ToList();

                foreach (XElement settingElement in xElement.Elements("Element"))
                {
                    XElement valueElement = settingElement.Element("Value");
                    // Only setting elements with a Value/UserSettings child are processed.
                    XElement element = valueElement == null ? null : valueElement.Element("UserSettings");
                    if (element == null)
                    {
                        continue;
                    }

                    // The DataItem/Items/Value query is evaluated again for each handler in the
                    // loop below.
                    IEnumerable<XElement> dataItems = element.Elements("DataItem").Elements("Items").Elements("Value");
                    foreach (CanControllerHandler canController in canControllers)
                    {
                        // The lookup name is the TableKey, already suffixed by Split, passed
                        // through ReplaceCaseInsensitive to take out the UserAction_ and XPNL1
                        // markers; the Memo keeps the full TableKey.
                        string tableKey = canController.TableKey.ReplaceCaseInsensitive("UserAction_", string.Empty).ReplaceCaseInsensitive(@"\\.XPNL1", string.Empty);
                        // Only the first item with that Name is updated; when none matches, the
                        // null-conditional call does nothing.
                        dataItems
                            .FirstOrDefault(i => i.Attribute("Name")?.Value == tableKey)
                            ?.SetAttributeValue("Memo", canController.TableKey);
                    }
                }
            }

            // Saved even when no object matched.
            dom.Save(canSettingFile);
        }

        /// <summary>
        /// 設定ファイルからコントローラごとの設定の一覧を取得する
        /// </summary>
        /// <param name="text">コントローラの設定ファイルの行</param>
        /// <returns>コントローラごとの設定の一覧</returns>
        private List<string> GetSettings(string[] text)
        {
            List<string> settingList = new List<string>();
            // The pattern needs UserSettings at the start of the line, after optional whitespace,
            // followed by a double-quoted value; only the first such line is used.
            foreach (var matchLine in text.Select(line => new Regex(RegexUserSettings).Match(line)).Where(m => m.Success))
            {
                string userSettings = matchLine.Groups[1].Value;
                if (userSettings.IsNullOrEmpty())
                {
                    // An empty quoted value yields two default entries, one per new controller.
                    settingList.AddRange(new[] { "COM1 19200 N 8 1", "COM1 19200 N 8 1" });
                }
                else
                {
                    // Each 'Baudrate CAN n,m' match adds TableIndex[m] in order of appearance, and
                    // n is not used for placement; for example, 'Baudrate CAN 1,3 Baudrate CAN
                    // 2,5' gives BAUDRATE_3 and BAUDRATE_5.
                    foreach (Match match in new Regex(RegexBaudrate).Matches(userSettings))
                    {
                        int index = int.Parse(match.Groups[2].Value.Trim());
                        // A number above 8 is outside TableIndex and throws
                        // ArgumentOutOfRangeException; a digit string too long for int makes
                        // int.Parse throw OverflowException.
                        settingList.Add(TableIndex[index]);
                    }
                }

                // Stops after the first matching line; when no line matches, the list stays empty.
                break;
            }

            return settingList;
        }

        /// <summary>
        /// 属性の値からコントローラごとの名前のリストを作成する
        /// </summary>
        /// <param name="settingsElement">設定のエレメント</param>
        /// <param name="attributeName">属性名</param>
        /// <returns>コントローラごとの名前のリスト</returns>
        private List<string> GetControllerNameIndex(XElement settingsElement, string attributeName)
        {
            // settingsElement must not be null, or this call throws.
            XAttribute data = settingsElement.Attribute(attributeName);
            string className;
            if (data == null)
            {
                className = null;
            }
            else
            {
                className = data.Value;
            }

            var stringValue = className;
            if (stringValue.IsNotNullOrEmpty() == false)
            {
                // Two nulls keep the list at TableWidth entries, so CreateControllerFiles still
                // writes both copies, only without setting this attribute.
                return new List<string> { null, null };
            }

            // The value gets one verbatim suffix per new controller, with both backslashes kept;
            // for example, Abc gives Abc\\.XPNL1 and Abc\\.nl1.
            return new List<string>
                   {
                           stringValue + @"\\.XPNL1",
                           stringValue + @"\\.nl1"
                   };
        }
    }
}
