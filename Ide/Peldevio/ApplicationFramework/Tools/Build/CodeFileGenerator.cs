/*
 * Generates C# code files for project items into the target's build folder and records each item's
 * code file path. Construction creates the build, temp and output directories and a fresh
 * GlobalsGenerator, so creating an instance already touches the disk. GenerateCodeFiles writes a
 * code file for each compile unit, registering object types and designers with the
 * GlobalsGenerator as it goes. It handles the project last, so the globals file sees everything
 * registered before it. CreateCodeFile keeps an up-to-date code file, copies a newer temp code
 * file when one exists, and otherwise has the compile unit write its own code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Measurement;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    public class CodeFileGenerator : ICodeFileGenerator
    {
        /// <summary>
        /// When true, a designer item that supports unloading and is not loaded gets no code
        /// generated; see ShouldGenerateCSharpCode.
        /// </summary>
        readonly bool skipUnloadedProjectItems;
        /// <summary>
        /// When true, a dirty item's code file path gets the temp C# extension, and the
        /// copy-from-temp-file path is not taken for that item.
        /// </summary>
        readonly bool generateDirtyFilesAsTemp;
        /// <summary>
        /// Maps each item that received a code file to that file's path. Dictionary.Add throws
        /// ArgumentException on a duplicate key, so generating the same item twice on one instance
        /// fails.
        /// </summary>
        Dictionary<IProjectItem, string> codeFiles;
        /// <summary>
        /// Accumulates object types, designers and project settings across all items, then writes
        /// the globals code file when the project is handled.
        /// </summary>
        GlobalsGenerator globalsGenerator;
        /// <summary>
        /// Lazy, so the factory is only resolved when GetScriptFiles runs.
        /// </summary>
        readonly ILazy<IEncryptionStrategyFactory> encryptionStrategy;
        private static readonly ILog log = LogManager.GetLogger(typeof(CodeFileGenerator));

        /// <summary>
        /// SetTargetInfo runs before the flags are assigned; it creates the directories and resets
        /// the code file map and GlobalsGenerator.
        /// </summary>
        public CodeFileGenerator(ITargetInfo targetInfo, ITarget target, bool skipUnloadedProjectItems, bool generateDirtyFilesAsTemp, ILazy<IEncryptionStrategyFactory> encryptionStrategy)
        {
            SetTargetInfo(target, targetInfo);
            this.skipUnloadedProjectItems = skipUnloadedProjectItems;
            this.generateDirtyFilesAsTemp = generateDirtyFilesAsTemp;
            this.encryptionStrategy = encryptionStrategy;
        }

        /// <summary>
        /// Resolves the encryption strategy factory lazily from the service container.
        /// </summary>
        public CodeFileGenerator(ITargetInfo targetInfo, ITarget target, bool skipUnloadedProjectItems, bool generateDirtyFilesAsTemp) :
            this(targetInfo, target, skipUnloadedProjectItems, generateDirtyFilesAsTemp, ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>())
        {
        }

        /// <summary>
        /// Generates code for every item, loaded or not, and always uses the normal C# extension.
        /// </summary>
        public CodeFileGenerator(ITargetInfo targetInfo, ITarget target) :
            this(targetInfo, target, false, false)
        {
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by the caller affect this generator's own
        /// record.
        /// </summary>
        public Dictionary<IProjectItem, string> CodeFiles
        {
            get { return codeFiles; }
        }

        /// <summary>
        /// Dispatches by item kind: a project writes the globals file, and a compile unit writes
        /// its own code file. Anything else, null included, is ignored.
        /// </summary>
        public virtual void GenerateCodeFile(IProjectItem projectItem)
        {
            IProject project = projectItem as IProject;
            if (project != null)
                GenerateCodeFileForProject(project);
            else if (projectItem is ICompileUnit)
                GenerateCodeFileForProjectItem(projectItem);
        }

        public IList<string> GetScriptFiles(IList<IProjectItem> projectItems)
        {
            List<string> scriptFiles = new List<string>();
            // Fetched once before the loop, which forces the lazy factory even when no item owns a
            // script.
            ICSharpSerializationEncryptionStrategy encryption =
                encryptionStrategy.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true);

            foreach (IProjectItem projectItem in projectItems)
            {
                IScriptOwner scriptOwner = projectItem as IScriptOwner;

                // Only owners with non-empty script text are collected. A dirty item's script is
                // saved first to the temp path through the encryption strategy so the listed file matches the
                // unsaved text. A clean item's file is assumed to be on disk already.
                if (scriptOwner != null && scriptOwner.ScriptText != string.Empty)
                {
                    string path = TargetInfo.ProjectPath;
                    if (projectItem.IsDirty)
                    {
                        path = TargetInfo.TempPath;
                        encryption.SaveScriptFile(Path.Combine(path,
                                                               scriptOwner.ScriptFile),
                                                  scriptOwner.ScriptText);
                    }

                    scriptFiles.Add(Path.Combine(path, scriptOwner.ScriptFile));
                }
            }

            return scriptFiles;
        }

        /// <summary>
        /// Only the last IProject found in the list is kept. Every other item gets its code file as
        /// the loop reaches it.
        /// </summary>
        public void GenerateCodeFiles(IList<IProjectItem> scriptableProjectItems, List<IProjectItem> allProjectItems, IProgressTask progressTask)
        {
            IProject project = null;
            foreach (IProjectItem projectItem in scriptableProjectItems)
            {
                // Abort is checked before each item. Returning here also skips the runtime
                // designer list and the globals file.
                if (progressTask != null)
                {
                    if (progressTask.IsAborting)
                        return;
                }

                IProject theProject = projectItem as IProject;
                if (theProject != null)
                    project = theProject;
                else
                    GenerateCodeFile(projectItem);
            }

            // Receives all project items, not only the scriptable ones, so designers outside the
            // scriptable list are still registered for runtime creation.
            globalsGenerator.AddDesignersToCreateAtRuntime(allProjectItems);
            // The project goes last so the globals file reflects every type and designer
            // registered above. If the list held no project, this call does nothing.
            GenerateCodeFile(project);
        }

        /// <summary>
        /// Resets the code file map and GlobalsGenerator, so settings from a previous target are
        /// not carried over.
        /// </summary>
        void SetTargetInfo(ITarget target, ITargetInfo targetInfo)
        {
            Target = target;
            TargetInfo = targetInfo;
            codeFiles = new Dictionary<IProjectItem, string>();
            globalsGenerator = new GlobalsGenerator(target);
            CreateProjectDirectories();
        }

        /// <summary>
        /// Directory.CreateDirectory does nothing for a folder that already exists, so repeated
        /// construction is harmless.
        /// </summary>
        void CreateProjectDirectories()
        {
            Directory.CreateDirectory(TargetInfo.BuildFilesPath);
            Directory.CreateDirectory(TargetInfo.TempPath);
            Directory.CreateDirectory(TargetInfo.OutputPath);
        }

        void GenerateCodeFileForProjectItem(IProjectItem projectItem)
        {
            ICompileUnit compileUnit = projectItem as ICompileUnit;
            if (compileUnit == null)
                return;

            // The object type is registered before the code file is attempted. An item whose code
            // file comes back empty still has its type in the globals file, but it is not recorded
            // or added to the designer lists.
            globalsGenerator.AddObjectType(projectItem);

            string codeFile = CreateCodeFile(projectItem);
            if (string.IsNullOrEmpty(codeFile))
                return;

            CodeFiles.Add(projectItem, codeFile);
            globalsGenerator.AddDesignerToCreateAtRuntime(projectItem);
            globalsGenerator.AddDesignerToPreloadScreenList(projectItem);
        }

        /// <summary>
        /// Steps run in a set order. The up-to-date check comes before the loaded check, so an
        /// existing current code file is returned even for an unloaded item. Setting force skips
        /// that check.
        /// </summary>
        public string CreateCodeFile(IProjectItem projectItem, bool force = false)
        {
            ICompileUnit compileUnit = projectItem as ICompileUnit;
            if (compileUnit == null)
                return string.Empty;

            var codeFilePath = GetCodeFilePath(projectItem);
            var filePath = codeFilePath;
            if (!force && (!IsRequiredToCreateCodeFile(projectItem, filePath)))
            {
                log.DebugFormat("CreateCodeFile - Code for file \"{0}\" is up to date", projectItem.Filename);
                return filePath;
            }

            if (!ShouldGenerateCSharpCode(projectItem))
                return string.Empty;

            if (!Directory.Exists(TargetInfo.BuildFilesPath))
                Directory.CreateDirectory(TargetInfo.BuildFilesPath);

            // On the copy path, the returned path is the computed one. Otherwise it is whatever
            // path the compile unit reports writing.
            if (NeedsToBeCopiedFromTempFile(projectItem, filePath))
                CopyCodeFromTempFile(filePath);
            else
            {
                using (Stopwatch stopwatch = new Stopwatch(log,
                                                           string.Format(
                                                               "{0} - CreateCodeFile compileUnit.WriteCSharpCodeToFile()",
                                                               projectItem.Name)))
                {
                    filePath = compileUnit.WriteCSharpCodeToFile(this);
                }

                PeldevioApplication.DoEvents();
            }

            log.DebugFormat("CreateCodeFile - Writing code for file \"{0}\" completed", projectItem.Filename);

            return filePath;
        }

        /// <summary>
        /// Regeneration is needed unless both the code file and the design file exist and the code
        /// file is at least as new as the source. For a dirty item the source time is the item's
        /// in-memory LastModified, and for a clean item it is the design file on disk. For example,
        /// if the design file was written at 10:00 and the code file at 10:05, the item is current.
        /// If the design file is resaved at 10:10, the code is regenerated. Equal times count as
        /// current.
        /// </summary>
        bool IsRequiredToCreateCodeFile(IProjectItem projectItem, string filePath)
        {
            FileInfo cFile = new FileInfo(filePath);
            FileInfo dFile = new FileInfo(Path.Combine(TargetInfo.ProjectPath, projectItem.Filename));


            if (cFile.Exists && dFile.Exists)
            {
                if (projectItem.IsDirty)
                {
                    if (projectItem.LastModified <= cFile.LastWriteTime)
                        return false;
                }
                else
                {
                    if (dFile.LastWriteTime <= cFile.LastWriteTime)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Virtual so a subclass can place code files elsewhere. Every path lookup in this class
        /// goes through it.
        /// </summary>
        protected virtual string GetCodeFilePath(IProjectItem projectItem)
        {
            return GetTargetCodeFilePath(projectItem, TargetInfo);
        }

        /// <summary>
        /// The file name comes from the item's Filename, or from the Name of a project, with the
        /// extension swapped and placed under BuildFilesPath. Path.ChangeExtension replaces only
        /// the text after the last dot, so a project named "My.App" yields "My" plus the C#
        /// extension.
        /// </summary>
        string GetTargetCodeFilePath(IProjectItem projectItem, ITargetInfo targetInfo)
        {
            string cSharpPostfix = Constants.CSharpCodeFileExtension;
            if (generateDirtyFilesAsTemp)
            {
                if (projectItem.IsDirty)
                {
                    cSharpPostfix = Constants.TempCSharpCodeFileExtension;
                }
            }

            string fileName;
            if (projectItem is IProject)
                fileName = Path.ChangeExtension(((IProject)projectItem).Name, cSharpPostfix);
            else
                fileName = Path.ChangeExtension(projectItem.Filename, cSharpPostfix);
            return Path.Combine(targetInfo.BuildFilesPath, fileName);
        }

        /// <summary>
        /// With the default path, a dirty item under generateDirtyFilesAsTemp already has a code
        /// path with the temp extension, so the "temp file" would be the code file itself.
        /// Otherwise, a temp file that exists beside the code file and is at least as new as the
        /// item's LastModified is copied in place of regenerating the code.
        /// </summary>
        bool NeedsToBeCopiedFromTempFile(IProjectItem projectItem, string codeFilePath)
        {
            if (generateDirtyFilesAsTemp)
            {
                if (projectItem.IsDirty)
                    return false;
            }
            FileInfo cFile = new FileInfo(GetTemporaryCodeFilePath(codeFilePath));
            if (cFile.Exists)
            {
                if (projectItem.LastModified <= cFile.LastWriteTime)
                    return true;
            }
            return false;
        }

        void CopyCodeFromTempFile(string codeFilePath)
        {
            // Overwrites any existing code file.
            File.Copy(GetTemporaryCodeFilePath(codeFilePath), codeFilePath, true);
        }

        static string GetTemporaryCodeFilePath(string codeFilePath)
        {
            // The temp file sits in the same folder as the code file, with only its extension
            // changed.
            return Path.ChangeExtension(codeFilePath, Constants.TempCSharpCodeFileExtension);
        }

        /// <summary>
        /// Copies the project's display, system, remote access, watchdog and storage settings into
        /// the GlobalsGenerator, then writes the globals file. It relies on items having been
        /// registered beforehand.
        /// </summary>
        void GenerateCodeFileForProject(IProject project)
        {
            if (project == null)
                return;

            globalsGenerator.StartUpObject = project.StartupScreen;
            globalsGenerator.SystemSettings.VncServerEnabled = project.VncServerSettings.VncServerEnabled;
            globalsGenerator.SystemSettings.VncTcpPort = project.VncServerSettings.VncTcpPort;
            globalsGenerator.SystemSettings.VncHttpTcpPort = project.VncServerSettings.VncHttpTcpPort;
            globalsGenerator.SystemSettings.VncViewOnlyPassword = project.VncServerSettings.VncViewOnlyPassword;
            globalsGenerator.SystemSettings.VncFullAccessPassword = project.VncServerSettings.VncFullAccessPassword;
            globalsGenerator.SystemSettings.VncActiveConnectionNotification = project.VncServerSettings.VncActiveConnectionNotification;
            globalsGenerator.SystemSettings.KeepBacklightOnIfNotifierWindowIsVisible = project.KeepBacklightOnIfNotifierWindowIsVisible;
            globalsGenerator.SystemSettings.IsKeyPanel = project.IsKeyPanel;
            globalsGenerator.ProjectSettings.MaximizeOnStartup = project.MaximizeScreenOnStartup;
            globalsGenerator.ProjectSettings.UseWideScrollbars = project.UseWideScrollbars;
            globalsGenerator.ProjectSettings.MainScreenTitle = project.MainScreenTitle;
            globalsGenerator.ProjectSettings.Topmost = project.Topmost;
            globalsGenerator.SystemSettings.IsHeadless = project.IsHeadless;
            globalsGenerator.SystemSettings.AlarmButtonShowScreenTarget = project.AlarmButtonShowScreenTarget;
            globalsGenerator.SystemSettings.RegionLCID = project.RegionLCID;
            globalsGenerator.SystemSettings.KeyBeep = project.KeyBeep;
            globalsGenerator.SystemSettings.TimeZoneDisplayName = project.TimeZoneDisplayName;
            globalsGenerator.SystemSettings.ComPortModes = project.ComPortModes;
            globalsGenerator.SystemSettings.FtpServerEnabled = project.FtpServerSettings.FtpServerEnabled;
            globalsGenerator.SystemSettings.FtpServerAllowAnonymous = project.FtpServerSettings.FtpServerAllowAnonymous;
            globalsGenerator.SystemSettings.FtpServerSdCardAccess = project.FtpServerSettings.FtpServerSdCardAccess;
            globalsGenerator.SystemSettings.FtpServerUsbAccess = project.FtpServerSettings.FtpServerUsbAccess;
            globalsGenerator.SystemSettings.FtpServerDefaultDir = project.FtpServerSettings.FtpServerDefaultDir;
            globalsGenerator.SystemSettings.NTLMUser = project.FtpServerSettings.NTLMUser;
            globalsGenerator.SystemSettings.NTLMPassword = project.FtpServerSettings.NTLMPassword;
            globalsGenerator.SystemSettings.FtpServerFriendlyNamesEnabled = project.FtpServerFriendlyNamesEnabled;
            globalsGenerator.ProjectSettings.StartupLocation = project.StartupLocation;
            globalsGenerator.ProjectSettings.MainScreenSize = SizeConverter.WindowsSizeToDrawingSize(project.ScreenSize);
            globalsGenerator.ProjectSettings.IsOnScreenKeyboardEnabled = project.IsOnScreenKeyboardEnabled;
            globalsGenerator.ProjectSettings.KeyboardLayoutName = project.KeyboardLayout.Name;
            globalsGenerator.SystemSettings.TimeZoneId = project.TimeZoneId;
            globalsGenerator.SystemSettings.AdjustForDaylightSaving = project.AdjustForDaylightSaving;
            globalsGenerator.SystemSettings.ScreenRotationAngle = project.ScreenRotation.Angle;
            globalsGenerator.SystemSettings.BeShellMenuPassword = project.BeShellMenuPassword;
            globalsGenerator.SystemSettings.AutomaticallyTurnOfBacklight = project.AutomaticallyTurnOfBacklight;
            globalsGenerator.SystemSettings.BacklightTimeout = project.BacklightTimeout;
            globalsGenerator.SystemSettings.ProjectGuid = project.Guid;
            globalsGenerator.ProjectSettings.EnableWatchDogSettings = project.EnableWatchDogSettings;
            globalsGenerator.ProjectSettings.WatchDogTimeOut = project.WatchDogTimeOut;
            globalsGenerator.ProjectSettings.BorderStyle = project.BorderStyle;
            globalsGenerator.ProjectSettings.InputDelay = project.InputDelay;
            globalsGenerator.ProjectSettings.TerminalGroup = project.TerminalGroup;
            globalsGenerator.ProjectSettings.StorageProviderSettings = project.StorageProviderSettings;
            // The globals file is named after the project's Name, not its Filename.
            string filename = GetCodeFilePath(project);
            globalsGenerator.CreateCsharpFile(filename);
            // Throws if the project was already recorded by an earlier call on this instance.
            CodeFiles.Add(project, filename);
        }

        /// <summary>
        /// Set only through SetTargetInfo. It is virtual so a subclass can supply another value.
        /// </summary>
        protected virtual ITargetInfo TargetInfo { get; private set; }
        protected virtual ITarget Target { get; private set; }

        /// <summary>
        /// Returns false only when all four conditions hold: the item is a designer item, skipping
        /// is enabled, it supports unloading, and it is not loaded.
        /// </summary>
        bool ShouldGenerateCSharpCode(IProjectItem projectItem)
        {
            var selective = projectItem as IDesignerProjectItem;
            if (selective == null)
                return true;
            if (!skipUnloadedProjectItems)
                return true;
            if (!projectItem.SupportsUnloading)
                return true;
            if (selective.IsLoaded)
                return true;
            return false;
        }

        /// <summary>
        /// Reached only through the ICodeFileGenerator interface. GenerateCodeFileForProjectItem
        /// calls the GlobalsGenerator directly, so an override changes only calls made through the
        /// interface.
        /// </summary>
        protected virtual void AddObjectType(IProjectItem projectItem)
        {
            globalsGenerator.AddObjectType(projectItem);
        }

        [System.Diagnostics.DebuggerStepThrough]
        void ICodeFileGenerator.AddObjectType(IProjectItem projectItem)
        {
            AddObjectType(projectItem);
        }

        /// <summary>
        /// Routes through the virtual GenerateCodeFile, so a subclass override also applies to
        /// interface callers.
        /// </summary>
        void ICodeFileGenerator.GenerateCodeFile(IProjectItem projectItem)
        {
            GenerateCodeFile(projectItem);
        }

        /// <summary>
        /// The explicit interface members forward to the protected virtual properties and methods,
        /// so subclass overrides apply to them too.
        /// </summary>
        ITarget ICodeFileGenerator.Target
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return Target; }
        }

        ITargetInfo ICodeFileGenerator.TargetInfo
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return TargetInfo; }
        }

        string ICodeFileGenerator.GetCodeFilePath(IProjectItem projectItem)
        {
            return GetCodeFilePath(projectItem);
        }
    }
}
