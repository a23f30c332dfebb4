/*
 * Supplies the shared pieces of an import/export tool: a manager base that collects error messages
 * into a log, a view base that exposes its own error list, and a module base that implements
 * IImportExportModule. The module base keeps its settings in protected properties, and explicit
 * interface members forward to them, so derived modules set values directly while callers go
 * through the interface. Its file helpers chain together. Separator detection and header reading
 * both look at the first line of a preview, and the preview reads whatever lines a derived class
 * returns from GetAllLines. The tool class creates one import manager and one export manager and
 * registers each of them under two service interfaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Resources=Peldevio.ApplicationFramework.Generic.Resources;
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Base for import and export managers; it owns a message log that derived classes fill, partly
    /// through AddErrors.
    /// </summary>
    public class ImportExportManager
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so the Log property always hands out
        /// the same list.
        /// </summary>
        private readonly List<string> log;

        protected ImportExportManager()
        {
            log = new List<string>();
        }

        protected List<string> Log
        {
            get { return log; }
        }

        /// <summary>
        /// Objects that do not implement ISupportErrorInfo are passed over silently; for those that
        /// do, every message in ErrorInfo is appended in order after whatever the log already
        /// holds.
        /// </summary>
        protected void AddErrors(object item)
        {
            var supportMessages = item as ISupportErrorInfo;
            if (supportMessages != null)
                Log.AddRange(supportMessages.ErrorInfo);
        }
    }
}

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{    
    /// <summary>
    /// The error list is exposed through an explicit ISupportErrorInfo implementation, so the
    /// messages are reachable only through that interface or the protected property.
    /// </summary>
    public class ImportExportManagerView : ISupportErrorInfo
    {
        protected List<string> ErrorInfoList
        {
            get { return errorInfoList; }
            set { errorInfoList = value; }
        }

        #region ISupportErrorInfo Members

        /// <summary>
        /// ToArray returns a snapshot, so messages added to the list later do not appear in an
        /// array already handed out.
        /// </summary>
        string[] ISupportErrorInfo.ErrorInfo 
        {
            get { return this.ErrorInfoList.ToArray(); } 
        }

        #endregion
        /// <summary>
        /// Initialized at construction, so the error list starts empty rather than null.
        /// </summary>
        private List<string> errorInfoList = new List<string>();
    }
}

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class ImportExportModuleBase : IImportExportModule
    {
        const int MAX_VERTICAL_PREVIEW  = 15; //Only necessary for special GetFilePreview implementations like CSV. If we handle all the files as lines (sequentially) then it is fine.

        /// <summary>
        /// Used in two ways: a preview window starts this many rows before the requested row, and
        /// the column map advances by this value minus one, which is one.
        /// </summary>
        const int NON_ZERO_INDEX_OFFSET = 2; //The annoying index2name mapping for the UI

        /// <summary>
        /// GetFileSeparator returns this whenever neither the comma test nor the semicolon test
        /// decides.
        /// </summary>
        protected const string DefaultSeparator = ",";
        protected const string TextFileExtension = "txt";
        protected const string ExcelFileExtension = "xlsx";

        protected const string TextFileDialogFilter = "Text Files (*.txt)|*.txt";
        protected const string ExcelFileDialogFilter = "Excel Files (*.xlsx)|*.xlsx";
        protected const string TextTemplateFileExtension = "itt";
        protected const string ExcelTemplateFileExtension = "ite";
        /// <summary>
        /// Stays null until PropertyIndexMap is first read.
        /// </summary>
        private Dictionary<string, int> propertyIndexMap;
        private List<string> properties = new List<string>();
        private string fileDialogTitle = string.Empty;

        private IntPtr windowHandle;

        private string description = string.Empty;

        private bool supportFileName     = false;
        private bool supportColumnEditing = false;
        private bool supportSeperator    = false;
        private string separator = string.Empty;
        private string fileName  = string.Empty;
        private string fileDialogFilter = string.Empty;
        private string fileExtension    = string.Empty;

        private bool supportTemplates = false;

        private string templateFilePath          = string.Empty;
        private string templateFileExtension     = string.Empty;
        private string defaultTemplateFolder     = string.Empty;

        #region -- Internal module specific classes and properties --
        /// <summary>
        /// Readers never get null: whenever the field is null, including after null has been
        /// assigned, the getter first creates an empty dictionary.
        /// </summary>
        protected Dictionary<string, int> PropertyIndexMap
        {
            get
            {
                if (propertyIndexMap == null)
                {
                    propertyIndexMap = new Dictionary<string, int>();
                }
                return propertyIndexMap;
            }
            set
            {
                propertyIndexMap = value;
            }
        }

        protected List<string> Properties
        {
            get { return properties; }
            set { properties = value; }
        }

        protected virtual string FileDialogTitle
        {
            get { return fileDialogTitle; }
            set { fileDialogTitle = value; }
        }

        protected IntPtr WindowHandle
        {
            get { return windowHandle; }
            set { windowHandle = value; }
        }

        protected virtual string Description
        {
            get { return description; }
            set { description = value; }
        }

        protected bool SupportFileName
        {
            get { return supportFileName; }
            set { supportFileName = value; }
        }

        protected bool SupportColumnEditing
        {
            get { return supportColumnEditing; }
            set { supportColumnEditing = value; }
        }

        protected bool SupportSeparator
        {
            get { return supportSeperator; }
            set { supportSeperator = value; }
        }

        protected string Separator
        {
            get { return separator; }
            set { separator = value; }
        }

        protected string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        protected string FileDialogFilter
        {
            get { return fileDialogFilter; }
            set { fileDialogFilter = value; }
        }

        protected string FileExtension
        {
            get { return fileExtension; }
            set { fileExtension = value; }
        }
        /// <summary>
        /// Has no setter, so it stays false unless a derived class overrides the getter.
        /// </summary>
        protected virtual bool SupportTemplates
        {
            get { return supportTemplates; }
        }
        protected string TemplateFilePath
        {
            get { return templateFilePath; }
            set { templateFilePath = value; }
        }

        protected string TemplateFileExtension
        {
            get { return templateFileExtension; }
            set { templateFileExtension = value; }
        }

        public string DefaultTemplateFolder
        {
            get { return defaultTemplateFolder; }
            set { defaultTemplateFolder = value; }
        }
        public ImportExportModuleBase()
        {
        }
        #endregion

        #region -- Helper methods --
        /// <summary>
        /// Rebuilds the map from scratch and gives each name in Properties its position, so
        /// ["Id","Name","Size"] becomes Id→0, Name→1, Size→2. A repeated name makes Dictionary.Add
        /// throw an ArgumentException after the earlier entries have already been added.
        /// </summary>
        protected void SetupPropertyToColumnIndexMap()
        {
            PropertyIndexMap.Clear();
            int colIndex = 0;
            foreach (string name in this.Properties)
            {
                PropertyIndexMap.Add(name, colIndex);
                // NON_ZERO_INDEX_OFFSET - 1 is 1, so column numbers run consecutively from zero.
                colIndex += NON_ZERO_INDEX_OFFSET - 1;
            }
        }

        /// <summary>
        /// Only the first preview line is examined. A comma anywhere in it gives ",". Failing that,
        /// a semicolon gives ";". Every other case, including an empty preview, returns
        /// DefaultSeparator, which is also ",". For example, "a;b,c" yields "," because the comma
        /// test runs first, while "a;b" yields ";".
        /// </summary>
        protected virtual string GetFileSeparator(string filename)
        {
            string[] contents = GetFilePreview(filename, 0);

            if (contents.Length == 0)
                return (DefaultSeparator);

            string line = (contents[0]);

            // Minimum CSV Property Count Must Be Two
            if (line.Split(new char[] { ',' }).Length > 1)
                return (","); // Comma

            // Minimum CSV Property Count Must Be Two
            if (line.Split(new char[] { ';' }).Length > 1)
                return (";"); // Semicolon

            // There must be at least one quote at the start
            if (line.Split(new char[] { '"' }).Length / 2 == 0)
                return (DefaultSeparator); // No strings delimiters

            // Reached only when the line holds at least one quote, because a line without quotes
            // splits into one part and 1 / 2 is 0; so IndexOf cannot return -1 here.
            string tempData = line.Substring(0, line.IndexOf('"'));
            // There should be at least one space in front of the first "
            if (tempData.Split(new char[] { ' ' }).Length > 1)
                return (DefaultSeparator); // No strings delimiters

            return (DefaultSeparator); // Default Separator
        }

        /// <summary>
        /// Converts the requested row into a one-based start row two rows earlier, never below 1:
        /// 0, 1, 2 and 3 all give 1, while 10 gives 8.
        /// </summary>
        private int TrimImportRows(int firstRowToImport)
        {
            if (firstRowToImport - NON_ZERO_INDEX_OFFSET < 1)
                return 1;
            else
                return firstRowToImport - NON_ZERO_INDEX_OFFSET;
        }

        /// <summary>
        /// Returns empty unless the first preview line passes GetCommentHeaderExists. The header
        /// text is that line without its first two characters and its last fifteen, then trimmed;
        /// for a 30-character line that is Substring(2, 13), which is characters 2 through 14.
        /// </summary>
        protected string GetFileHeader(string filename)
        {
            string name = string.Empty;

            string[] contents = GetFilePreview(filename, 0);

            if (contents.Length != 0 && GetCommentHeaderExists(contents))
            {
                name = contents[0];
                name = name.Substring(2, name.Length - 17);
            }
            else
                return string.Empty;

            return name.Trim();
        }

        /// <summary>
        /// A line counts as a header only if it both starts with "//" and ends with "://"; an empty
        /// array gives false. This string.Compare overload compares just the first two characters,
        /// using the current culture.
        /// </summary>
        protected bool GetCommentHeaderExists(string[] importedLines)
        {
            if (importedLines.Length > 0)
            {
                bool checkForComment = string.Compare(importedLines[0], 0, "//", 0, 2) == 0;
                bool checkForEndOfComment = importedLines[0].EndsWith("://");
                return (checkForComment && checkForEndOfComment);
            }

            return false;
        }

        /// <summary>
        /// The preview, and so separator detection and header reading, read lines only through this
        /// method; the base version returns null, so derived modules supply the actual file
        /// reading.
        /// </summary>
        public virtual string[] GetAllLines(string fileName)
        {
            return null;
        }

        protected virtual string[] GetFilePreview(string filename, int firstRowToImport)
        {
            List<string> list = new List<string>();

            if (File.Exists(filename))
            {
                string[] all = GetAllLines(filename);
                int start = TrimImportRows(firstRowToImport);
                int end   = firstRowToImport + MAX_VERTICAL_PREVIEW; //The parameter passed in is firstRowToImport esentially. Last row to import is irrelevant. So +15 is fair enough. 
                if(end>all.Length)
                    end = all.Length;
                // The start row is one-based, hence start - 1, while end serves as an exclusive
                // bound on zero-based indexes.
                for (int rowIndex = start - 1; rowIndex < end; rowIndex += 1)
                    list.Add(all[rowIndex]);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Left null unless something sets it; within this class only the interface forwarder reads
        /// it.
        /// </summary>
        protected IList<string> RequiredImportProperties
        {
            get; set;
        }

        protected virtual bool IsDefaultModule { get; set; } = false;
        protected int ControllerIndex { get; set; } = 0;

        /// <summary>
        /// Case-insensitive lookup that returns the entry's own spelling: with properties
        /// ["Name","Size"] and property "NAME", the result is "Name". The first match wins, and
        /// null means no match.
        /// </summary>
        protected virtual string TryGetApplicationProperty(string[] properties, string property)
        {
            for (int i = 0; i < properties.Length; ++i)
            {
                if (System.StringComparer.InvariantCultureIgnoreCase.Compare(property, properties[i]) == 0)
                    return properties[i];
            }
            return null;
        }
        #endregion


        #region IImportExportModule Members
        string IImportExportModule.FileExtension
        {
            get { return FileExtension; }
        }

        string IImportExportModule.Separator
        {
            get { return Separator; }
            set { Separator = value; }
        }

        IntPtr IImportExportModule.WindowHandle
        {
            get { return WindowHandle; }
            set { WindowHandle = value; }
        }

        string IImportExportModule.FileDialogFilter
        {
            get { return FileDialogFilter; }
        }

        string IImportExportModule.FileDialogTitle
        {
            get { return FileDialogTitle; }
        }

        /// <summary>
        /// The getter hands out a copy, while the setter refills the existing list in place, so the
        /// object behind the protected Properties stays the same.
        /// </summary>
        string[] IImportExportModule.Properties
        {
            get 
            {
                return Properties.ToArray(); 
            }
            set
            {
                Properties.Clear();
                Properties.AddRange(value);
            }
        }

        string IImportExportModule.FileName
        {
            get { return FileName; }
            set
            {
                FileName = value;
            }
        }

        /// <summary>
        /// When no description is set, falls back to object.ToString, the type's full name, so a
        /// module without a description still shows a label.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Description))
                return base.ToString();
            return Description;
        }

        string IImportExportModule.Description
        {
            get
            {
                return Description;
            }
            set
            {
                Description = value;
            }
        }

        #region -- Support Section --

        bool IImportExportModule.SupportFileName
        {
            get { return SupportFileName; }
        }

        bool IImportExportModule.SupportColumnEditing
        {
            get { return SupportColumnEditing; }
        }

        bool IImportExportModule.SupportSeparator
        {
            get { return SupportSeparator; }
        }
        #endregion

        void IImportExportModule.ShowSettings()
        {
        }

        string IImportExportModule.GetFileSeparator(string name)
        {
            return  GetFileSeparator(name);
        }

        /// <summary>
        /// The one-argument overload previews from row 0, which gives at most the first fifteen
        /// lines.
        /// </summary>
        string[] IImportExportModule.GetFilePreview(string name)
        {
            return GetFilePreview(name, 0);
        }

        string[] IImportExportModule.GetFilePreview(string name, int rows)
        {
            return GetFilePreview(name, rows);
        }

        string IImportExportModule.GetFileHeader(string name)
        {
            return GetFileHeader(name);
        }

        bool IImportExportModule.SupportTemplates
        {
            get
            {
                return SupportTemplates;
            }
        }

        string IImportExportModule.TemplateFilePath
        {
            get
            {
                return TemplateFilePath;
            }
            set
            {
                TemplateFilePath = value;
            }
        }

        string IImportExportModule.TemplateFileExtension
        {
            get
            {
                return TemplateFileExtension;
            }
            set
            {
                TemplateFileExtension = value;
            }
        }

        string IImportExportModule.DefaultTemplateFolder
        {
            get
            {
                return DefaultTemplateFolder;
            }
            set
            {
                DefaultTemplateFolder = value;
            }
        }

        /// <summary>
        /// Hands out the live dictionary rather than a copy, so a caller's changes alter the same
        /// map that SetupPropertyToColumnIndexMap clears and refills.
        /// </summary>
        Dictionary<string, int> IImportExportModule.PropertyMapping
        {
            get
            {
                return PropertyIndexMap;
            }
            set
            {
                PropertyIndexMap = value;
            }
        }

        IList<String> IImportExportModule.RequiredImportProperties
        {
            get
            {
                return RequiredImportProperties;
            }
            set
            {
                RequiredImportProperties = value;
            }
        }
        bool IImportExportModule.IsDefaultModule
        {
            get
            {
                return IsDefaultModule;
            }
            set
            {
                IsDefaultModule = value;
            }
        }
        int IImportExportModule.ControllerIndex
        {
            get
            {
                return ControllerIndex;
            }
            set
            {
                ControllerIndex = value;
            }
        }
        string IImportExportModule.TryGetApplicationProperty(string[] properties, string property)
        {
            return TryGetApplicationProperty(properties, property);
        }
        #endregion
    }
}

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    #region [ ImportExportTool ]
    [PeldevioTool]
    public class ImportExportTool : ToolBaseIde
    {
        /// <summary>
        /// Both managers are created once, in the constructor, and live as long as the tool.
        /// </summary>
        readonly ImportManager importManager;
        readonly ExportManager exportManager;
        public ImportExportTool()
        {
            Name = global::Peldevio.ApplicationFramework.Generic.Resources.ImportExportTool;
            importManager     = new ImportManager();
            exportManager     = new ExportManager();
        }

        /// <summary>
        /// Each manager is registered under two service interfaces, so a lookup through either
        /// interface returns the same instance created in the constructor.
        /// </summary>
        protected override void RegisterServices()
        {
            RegisterService<IImportManagerService>(importManager);
            RegisterService<IImportService>(importManager);

            RegisterService<IExportManagerService>(exportManager);
            RegisterService<IExportService>(exportManager);
        }
    }
    #endregion
}
