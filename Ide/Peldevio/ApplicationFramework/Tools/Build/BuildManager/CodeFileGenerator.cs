#region using

using System;
using System.Collections.Generic;
using System.IO;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Api.ProjectTarget;
using log4net;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager
{
	/// <summary>
	/// Instances of this class allow to generate code files for project items on demand. Generated
	/// code is written to the build files directory of the target.
	/// </summary>
	public class CodeFileGenerator : ICodeFileGenerator
	{
		#region private fields

        /// <summary>
        /// The reference to Log4Net.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (CodeFileGenerator));

        private readonly bool m_SkipUnloadedProjectItems;
		private readonly bool m_GenerateDirtyFilesAsTemp;
        private readonly ILazy<IEncryptionStrategyFactory> m_EncryptionStrategy;
	    private readonly ILazy<ISystemGenerationService> m_SystemGenerationService;

        private Dictionary<IProjectItem, string> m_CodeFiles;

        private GlobalsGenerator m_GlobalsGenerator;

        private ITargetInfo m_TargetInfo;
        private ITarget m_Target;
        
		#endregion

		#region constructor

        /// <summary>
        /// The class provides functionality to generate code files for the project and the project items.
        /// </summary>
        /// <param name="targetInfo"></param>
        /// <param name="target"></param>
        /// <param name="skipUnloadedProjectItems"></param>
        /// <param name="generateDirtyFilesAsTemp"></param>
        /// <param name="encryptionStrategy"></param>
        /// <param name="systemGenerationService"> </param>
        public CodeFileGenerator(ITargetInfo targetInfo, ITarget target, bool skipUnloadedProjectItems, bool generateDirtyFilesAsTemp,
            ILazy<IEncryptionStrategyFactory> encryptionStrategy, ILazy<ISystemGenerationService> systemGenerationService)
        {
	        m_SystemGenerationService = systemGenerationService;
            SetConstruct(target, targetInfo);
            m_SkipUnloadedProjectItems = skipUnloadedProjectItems;
            m_GenerateDirtyFilesAsTemp = generateDirtyFilesAsTemp;
            m_EncryptionStrategy = encryptionStrategy;
        }

        /// <summary>
        /// The class provides functionality to generate code files for the project and the project items.
        /// </summary>
        /// <param name="targetInfo"></param>
        /// <param name="target"></param>
        /// <param name="skipUnloadedProjectItems"></param>
        /// <param name="generateDirtyFilesAsTemp"></param>
        public CodeFileGenerator(ITargetInfo targetInfo, ITarget target, bool skipUnloadedProjectItems, bool generateDirtyFilesAsTemp)
            : this(targetInfo, target, skipUnloadedProjectItems, generateDirtyFilesAsTemp, ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>(), ServiceContainerCF.GetServiceLazy<ISystemGenerationService>())
        {           
        }


        /// <summary>
        /// The class provides functionality to generate code files for the project and the project items.
        /// </summary>
        /// <param name="targetInfo"></param>
        /// <param name="target"></param>
        public CodeFileGenerator(ITargetInfo targetInfo, ITarget target)
            : this(targetInfo, target, false, false)
        {
        }

		#endregion

		#region public methods

	    /// <summary>
	    ///  Gets a dictionary of project items and the generated files.
	    /// </summary>
	    public IDictionary<IProjectItem, string> CodeFiles
	    {
            get { return m_CodeFiles; }
	    }

	    /// <summary>
	    ///  Gets the target info.
	    /// </summary>
	    protected virtual ITargetInfo TargetInfo
	    {
            get { return m_TargetInfo; }
	        private set { m_TargetInfo = value; }
	    }

	    /// <summary>
	    /// Gets the affected target.
	    /// </summary>
	    protected virtual ITarget Target
	    {
            get { return m_Target; }
	        private set { m_Target = value; }
	    }

	    /// <summary>
	    /// Generates the given project item.
	    /// </summary>
	    /// <param name="projectItem"></param>
	    public virtual void GenerateCodeFile(IProjectItem projectItem)
		{
            // generate the project settings file first
            var project = projectItem as IProject;
            // The project goes its own way to the settings file and never runs through the compile
            // unit path below.
            if (project != null)
            {
                GenerateProjectSettingsFile(project);
                return;
            }

            // we do not need to generated project item
			var compileUnit = projectItem as ICompileUnit;
		    // Items that are neither the project nor compile units produce no code and are not
		    // recorded.
		    if (compileUnit == null)
		        return;

            GenerateCompileUnitCodeFile(projectItem);
        }

        /// <summary>
        /// Returns a list or all script files in the given project items.
        /// </summary>
        /// <param name="projectItems"></param>
        /// <returns></returns>
        public IList<String> GetScriptFiles(IList<IProjectItem> projectItems)
        {
            var scriptFileList = new List<String>();

            // The strategy is requested with true before the loop; it writes the unsaved scripts.
            var encryption = m_EncryptionStrategy.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true);

            foreach (var projectItem in projectItems)
            {
                var scriptOwner = projectItem as IScriptOwner;
                if (scriptOwner != null)
                {
                    // just add the path to the list, not the file itself.
                    if (scriptOwner.ScriptText != string.Empty)
                    {
                        var path = TargetInfo.ProjectPath;
                        // A dirty item's unsaved script is written to the temp path, so the listed
                        // file matches the unsaved text.
                        if (projectItem.IsDirty)
                        {
                            path = TargetInfo.TempPath;
                            encryption.SaveScriptFile(Path.Combine(path, scriptOwner.ScriptFile), scriptOwner.ScriptText);
                        }
               
                        // Only the path is listed, joined from that path and the item's
                        // ScriptFile; a saved item's file is neither read nor checked for existence.
                        scriptFileList.Add(Path.Combine(path, scriptOwner.ScriptFile));
                    }
                }
            }
            return scriptFileList;
        }

        /// <summary>
	    /// Generates the code files.
	    /// </summary>
	    /// <param name="scriptableProjectItems">The scriptable project items.</param>
	    /// <param name="allProjectItems">The tartget's all project items.</param>
	    /// <param name="progressTask">Progress bar interface</param>

        public void GenerateCodeFiles(IList<IProjectItem> scriptableProjectItems, List<IProjectItem> allProjectItems, IProgressTask progressTask)
        {
            IProject project = null;

            // The project is held back here and generated last, after every other item and after
            // all items are registered for runtime creation, because the globals file it produces
            // collects the object types and designers added while the other items are generated.
            foreach (var projectItem in scriptableProjectItems)
            {
                // An abort returns straight away without writing the project file, so CodeFiles
                // then holds only the items generated so far.
                if (progressTask != null && progressTask.IsAborting)
                    return;

                if (projectItem is IProject)
                    project = (IProject)projectItem;
                else
                    GenerateCodeFile(projectItem);
            }

            m_GlobalsGenerator.AddDesignersToCreateAtRuntime(allProjectItems);
            // When the list holds no project, null is passed and GenerateProjectSettingsFile
            // returns without writing anything.
            GenerateCodeFile(project);
        }

        /// <summary>
        /// Generates a code file for the given project item.
        /// </summary>
        /// <param name="projectItem"></param>
        /// <param name="force">Defines whether the code file should be generated in any case.</param>
        /// <returns>The file name of the generated file.</returns>
        public string CreateCodeFile(IProjectItem projectItem, bool force = false)
        {
            var pi = projectItem as ICompileUnit;
		    if (pi == null)
                return string.Empty;
		    
            var codeFilePath = GetCodeFilePath(projectItem);

		    // A forced call ignores the timestamps and always regenerates, but an unloaded
		    // designer is still skipped when skipping is on, so force never brings back an item
		    // that SkipProjectItem rejects.
		    if (force || !CanUseExistingFile(projectItem, codeFilePath))
		    {
                if (SkipProjectItem(projectItem))
                    return string.Empty;

		        // The build files directory is checked again because it can be removed after
		        // construction.
		        if (!Directory.Exists(TargetInfo.BuildFilesPath))
		        {
		            Directory.CreateDirectory(TargetInfo.BuildFilesPath);
		        }

                // A cached ".cached.cs" copy that is no older than the item's last change is
                // copied over the destination file instead of serializing the item again. The copy
                // overwrites any existing destination file.
                if (UseTempCodeFile(projectItem, codeFilePath))
                {
                    CopyTempCodeFileToCompilerDirectory(codeFilePath);
                }
                else
                {
                    using (new Stopwatch(Log, string.Format("Stored '{0}' in memory using C# serialization.", projectItem.Name)))
                    {
                        // The path returned by the compile unit replaces the computed one, so the
                        // value stored in CodeFiles is whatever file the item actually wrote.
                        codeFilePath = pi.WriteCSharpCodeToFile(this);
                    }
                }

                Log.DebugFormat("Generated '{0}'", projectItem.Filename);
            }
            else
            {
                Log.DebugFormat("Reusing temp code file for '{0}'", projectItem.Filename);
            }

            return codeFilePath;
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Gets the code file path.
        /// </summary>
        /// <param name="projectItem"></param>
        /// <returns></returns>
        protected virtual string GetCodeFilePath(IProjectItem projectItem)
        {
            // This overload uses the current TargetInfo, which the private overload takes as an
            // argument.
            return GetCodeFilePath(projectItem, TargetInfo);
        }
 
        /// <summary>
        /// This method adds the project item object type to the generated project
        /// enumeration.
        /// </summary>
        /// <param name="projectItem"></param>
        protected virtual void AddObjectType(IProjectItem projectItem)
        {
            m_GlobalsGenerator.AddObjectType(projectItem);
        }

        #endregion

        #region Methods


        /// <summary>
        /// Returns a path to the cached code file instead of the destination one.
        /// </summary>
        /// <param name="file"></param>
        /// <returns>
        /// Returns a path to the cached code file instead of the destination one.
        /// </returns>
        private static string GetCachedCodeFile(string file)
        {
            // For example, "Screen1.cs" gives "Screen1.cached.cs"; ChangeExtension replaces only
            // the last extension.
            return Path.ChangeExtension(file, ".cached.cs");
        }
        
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="tgt">The tgt.</param>
        /// <param name="tgtInfo">The TGT info.</param>
		private void SetConstruct(ITarget tgt, ITargetInfo tgtInfo)
		{
		    Target = tgt;

            // CodeFiles starts empty for each instance and only grows, so one instance collects
            // the files of one build.
            m_CodeFiles = new Dictionary<IProjectItem, string>();

		    TargetInfo = tgtInfo;

		    m_GlobalsGenerator = new GlobalsGenerator(tgt);

		    // The constructor creates the generated, build files and temp directories, so
		    // constructing an instance already touches the file system.
		    InitializeDirectories();
		}

        private void InitializeDirectories()
        {
            Directory.CreateDirectory(TargetInfo.GeneratedPath);
            Directory.CreateDirectory(TargetInfo.BuildFilesPath);
            Directory.CreateDirectory(TargetInfo.TempPath);
        }
        
        /// <summary>
        /// Generates the given project item.
        /// </summary>
        private void GenerateCompileUnitCodeFile(IProjectItem projectItem)
        {
            string fileName;

            if (!(projectItem is ICompileUnit))
                return;

            m_GlobalsGenerator.AddObjectType(projectItem);
            m_GlobalsGenerator.AddDesignerToCreateAtRuntime(projectItem);
            m_GlobalsGenerator.AddDesignerToPreloadScreenList(projectItem);

            // CreateCodeFile returns an empty string when the item is skipped as unloaded or is
            // not a compile unit; such items get no entry in CodeFiles, but their object type and
            // runtime designer entries above are still registered with the globals generator.
            if (string.IsNullOrEmpty(fileName = CreateCodeFile(projectItem)))
                return;

            // As with the project, Add throws if the same item is generated twice with one
            // instance.
            m_CodeFiles.Add(projectItem, fileName);
        }

        /// <summary>
        /// Checks whether the existing generated code file is up to date.
        /// </summary>
        /// <returns>true if the existing code file can be reused</returns>
        private bool CanUseExistingFile ( IProjectItem projectItem, string codeFilePath )
        {
            var generatedFile = new FileInfo(codeFilePath);
            var designerFile = new FileInfo(Path.Combine(TargetInfo.ProjectPath, projectItem.Filename));

            // Both files must exist; if either is missing the code is always regenerated.
            if (generatedFile.Exists && designerFile.Exists)
            {
                // A dirty item is compared by its in-memory modification time, since its designer
                // file on disk does not yet hold the unsaved changes; a saved item is compared by
                // the designer file's write time.
                if (projectItem.IsDirty)
                {
                    if (projectItem.LastModified <= generatedFile.LastWriteTime)
                    {
                        return true;
                    }
                }
                else
                {
                    if (designerFile.LastWriteTime <= generatedFile.LastWriteTime)
                    {
                        return true;
                    }
                }
            }
            return false;
           }

        /// <summary>
        /// Gets the code file path.
        /// </summary>
        /// <param name="projectItem"></param>
        /// <returns></returns>
        private string GetCodeFilePath(IProjectItem projectItem, ITargetInfo targetInfo)
        {
            var generatedFileExt = projectItem.GetGeneratedFileExtension();

            // With dirty files kept as temp, an unsaved item gets an extra "_TMP" before its
            // extension, so its generated code never overwrites the file built from the saved
            // state. For example, the extension ".cs" becomes "_TMP.cs".
            if (projectItem.IsDirty)
            {
                if (m_GenerateDirtyFilesAsTemp)
                {
                    generatedFileExt = "_TMP" + generatedFileExt;
                }
            }

            string codeFileName;
            var project = projectItem as IProject;
            // The project is named after its Name rather than its Filename, so the project's
            // generated file sits beside the items' files in the build files directory.
            if (project != null)
            {
                codeFileName = Path.ChangeExtension(project.Name, generatedFileExt);
            }
            else
            {
                codeFileName = Path.ChangeExtension(projectItem.Filename, generatedFileExt);
            }

            return Path.Combine(targetInfo.BuildFilesPath, codeFileName);
        }

        /// <summary>
        /// Checks if the temporary code file of the project item should be used.
        /// </summary>
        /// <param name="projectItem"></param>
        /// <param name="codeFilePath"></param>
        /// <returns></returns>
        private bool UseTempCodeFile(IProjectItem projectItem, string codeFilePath)
        {
            // Dirty items written under the "_TMP" name are always serialized fresh; a cached copy
            // is never used for them.
            if (m_GenerateDirtyFilesAsTemp && projectItem.IsDirty)
            {
                return false;
            }

            var cachedFileInfo = new FileInfo(GetCachedCodeFile(codeFilePath));
            if (cachedFileInfo.Exists)
            {
                // A cached file written at the same instant as the item's last change counts as
                // current, because the comparison is "less than or equal".
                if (projectItem.LastModified <= cachedFileInfo.LastWriteTime)
                {
                    return true;
                }                
            }

            return false;
        }

        /// <summary>
        /// Copies the temporary code file to its actual one.
        /// </summary>
        /// <param name="codeFilePath"></param>
        private void CopyTempCodeFileToCompilerDirectory(string codeFilePath)
        {
            File.Copy(GetCachedCodeFile(codeFilePath), codeFilePath, true);
        }

        /// <summary>
        /// Generates code file for the project.
        /// One generated project file is created, which contains the globals and the script code for this project.
        /// </summary>
        /// <param name="project"></param>
        private void GenerateProjectSettingsFile(IProject project)
        {
            if (project == null) return;

            // The startup screen and all settings must be assigned before CreateCsharpFile below,
            // which writes the file from these values.
            m_GlobalsGenerator.StartUpObject = project.StartupScreen;

            // generate the new project items (these items are not stored on the 
            // hard drive and are generated from the project settings)  
            #region ProjectSettings
            m_GlobalsGenerator.ProjectSettings.BorderStyle = project.BorderStyle;
            m_GlobalsGenerator.ProjectSettings.InputDelay = project.InputDelay;
            m_GlobalsGenerator.ProjectSettings.IsOnScreenKeyboardEnabled = project.IsOnScreenKeyboardEnabled;
            m_GlobalsGenerator.ProjectSettings.UseWideScrollbars = project.UseWideScrollbars;
            m_GlobalsGenerator.ProjectSettings.StartupLocation = project.StartupLocation;
            // The project size is converted to a drawing size before it is stored.
            m_GlobalsGenerator.ProjectSettings.MainScreenSize = SizeConverter.WindowsSizeToDrawingSize(project.ScreenSize);
            m_GlobalsGenerator.SystemSettings.TimeZoneId = project.TimeZoneId;
            m_GlobalsGenerator.SystemSettings.AdjustForDaylightSaving = project.AdjustForDaylightSaving;
            m_GlobalsGenerator.SystemSettings.FtpServerEnabled = project.FtpServerSettings.FtpServerEnabled;
            m_GlobalsGenerator.SystemSettings.ScreenRotationAngle = project.ScreenRotation.Angle;
            m_GlobalsGenerator.SystemSettings.RegionLCID = project.RegionLCID;
            m_GlobalsGenerator.SystemSettings.ProjectGuid = project.Guid;
            m_GlobalsGenerator.SystemSettings.VncViewOnlyPassword = project.VncServerSettings.VncViewOnlyPassword;
            m_GlobalsGenerator.SystemSettings.VncActiveConnectionNotification = project.VncServerSettings.VncActiveConnectionNotification;
            m_GlobalsGenerator.SystemSettings.VncFullAccessPassword = project.VncServerSettings.VncFullAccessPassword;
            m_GlobalsGenerator.SystemSettings.AutomaticallyTurnOfBacklight = project.AutomaticallyTurnOfBacklight;
            m_GlobalsGenerator.SystemSettings.BacklightTimeout = project.BacklightTimeout;
            m_GlobalsGenerator.SystemSettings.KeepBacklightOnIfNotifierWindowIsVisible = project.KeepBacklightOnIfNotifierWindowIsVisible;
            m_GlobalsGenerator.SystemSettings.FtpServerDefaultDir = project.FtpServerSettings.FtpServerDefaultDir;
            m_GlobalsGenerator.SystemSettings.NTLMUser = project.FtpServerSettings.NTLMUser;
            m_GlobalsGenerator.SystemSettings.NTLMPassword = project.FtpServerSettings.NTLMPassword;
            m_GlobalsGenerator.SystemSettings.BeShellMenuPassword = project.BeShellMenuPassword;
            m_GlobalsGenerator.ProjectSettings.MainScreenTitle = project.MainScreenTitle;
            m_GlobalsGenerator.ProjectSettings.Topmost = project.Topmost;
            m_GlobalsGenerator.ProjectSettings.MaximizeOnStartup = project.MaximizeScreenOnStartup;
            m_GlobalsGenerator.ProjectSettings.OnScreenKeyboardSizeProperties = project.OnScreenKeyboardSizeProperties;
            m_GlobalsGenerator.ProjectSettings.KeyboardLayoutName = project.KeyboardLayout.Name;
            m_GlobalsGenerator.ProjectSettings.TerminalGroup = project.TerminalGroup;
            m_GlobalsGenerator.ProjectSettings.GraphicsQualityMode = project.GraphicsQualityMode;
            // The display setting takes the same project value as the backlight setting assigned
            // earlier.
            m_GlobalsGenerator.ProjectSettings.KeepDisplayOnWhileNotifierWindowIsVisible = project.KeepBacklightOnIfNotifierWindowIsVisible;
            m_GlobalsGenerator.SystemSettings.FtpServerFriendlyNamesEnabled = project.FtpServerFriendlyNamesEnabled;
            // The OS time zone id is derived from the project's TimeZoneId, so the two always come
            // from the same value.
            m_GlobalsGenerator.ProjectSettings.TimeZoneOSId = SystemTimeSettingsHelper.GetTimeZoneOsId(project.TimeZoneId);
            m_GlobalsGenerator.ProjectSettings.AdjustForDaylightSaving = project.AdjustForDaylightSaving;
            m_GlobalsGenerator.ProjectSettings.TouchBeep = project.TouchBeep;
            m_GlobalsGenerator.SystemSettings.ComPortModes = project.ComPortModes;
            m_GlobalsGenerator.SystemSettings.KeyBeep = project.KeyBeep;
            m_GlobalsGenerator.SystemSettings.TimeZoneDisplayName = project.TimeZoneDisplayName;
            m_GlobalsGenerator.SystemSettings.FtpServerAllowAnonymous = project.FtpServerSettings.FtpServerAllowAnonymous;
            m_GlobalsGenerator.SystemSettings.FtpServerSdCardAccess = project.FtpServerSettings.FtpServerSdCardAccess;
            m_GlobalsGenerator.SystemSettings.FtpServerUsbAccess = project.FtpServerSettings.FtpServerUsbAccess;
            m_GlobalsGenerator.ProjectSettings.StorageProviderSettings = project.StorageProviderSettings;
            m_GlobalsGenerator.ProjectSettings.EnableWatchDogSettings = project.EnableWatchDogSettings;
            m_GlobalsGenerator.ProjectSettings.WatchDogTimeOut = project.WatchDogTimeOut;
            m_GlobalsGenerator.SystemSettings.VncServerEnabled = project.VncServerSettings.VncServerEnabled;
            m_GlobalsGenerator.SystemSettings.VncTcpPort = project.VncServerSettings.VncTcpPort;
            m_GlobalsGenerator.SystemSettings.VncHttpTcpPort = project.VncServerSettings.VncHttpTcpPort;
            m_GlobalsGenerator.SystemSettings.IsKeyPanel = project.IsKeyPanel;
            m_GlobalsGenerator.SystemSettings.IsHeadless = project.IsHeadless;
            m_GlobalsGenerator.SystemSettings.AlarmButtonShowScreenTarget = project.AlarmButtonShowScreenTarget;
            #endregion

            // The project's path goes through the virtual overload, so a derived class that
            // overrides GetCodeFilePath also moves the project file.
            var codeFilePath = GetCodeFilePath(project);
            m_GlobalsGenerator.CreateCsharpFile(codeFilePath);

            // readd the project item, which should be compiled.
            m_CodeFiles.Add(project, codeFilePath);
        }
        
        /// <summary>
        /// Checks if the project item should be skipped during build.
        /// </summary>
        /// <param name="projectItem"></param>
        /// <returns></returns>
        private bool SkipProjectItem(IProjectItem projectItem)
        {
            var designerProjectItem = projectItem as IDesignerProjectItem;

            // Items that are not designers are never skipped.
            if (designerProjectItem == null)
                return false;

            // if the build option ShouldBuildUnloadedProjectItems has been set, don't skip this item
            if (m_SkipUnloadedProjectItems == false)
                return false;

            if (designerProjectItem.SupportsUnloading &&
                designerProjectItem.IsLoaded == false)
                return true;

            return false;
        }

        #endregion

        #region ICodeFileGenerator Members

        /// <summary>
        /// The explicit interface members route to the virtual and protected members, so overrides
        /// in derived classes also apply when the class is used through ICodeFileGenerator.
        /// </summary>
        ITarget ICodeFileGenerator.Target { get { return Target; } }
        ITargetInfo ICodeFileGenerator.TargetInfo { get { return TargetInfo; } }
	    void ICodeFileGenerator.AddObjectType(IProjectItem projectItem)
		{
			AddObjectType(projectItem);
		}
	    void ICodeFileGenerator.GenerateCodeFile(IProjectItem projectItem)
		{
			GenerateCodeFile(projectItem);
		}
	    string ICodeFileGenerator.GetCodeFilePath(IProjectItem projectItem)
		{
			return GetCodeFilePath(projectItem);
		}

		#endregion
	}
}
