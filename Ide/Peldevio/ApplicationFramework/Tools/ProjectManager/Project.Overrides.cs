/*
 * Handles the project's load, save, create and open steps, build-file cleanup, referenced-assembly
 * management and dirty tracking. Loading reads deprecated properties first, runs the base load
 * with the project folder as the current directory, then links the item tree, applies configurable
 * values and clears dirty state. Saving reads deprecated properties, prepares the
 * referenced-assemblies folder and deploy files, then saves under the same directory switch.
 * Referenced assemblies are copied into ReferencedAssembliesDirectory and kept in
 * ReferencedAssemblies. Any change to that list fires FireItemChanged once the project has been
 * opened.
 */
using Core.Api.Application;
using Core.Api.Platform;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using ProjectTypeIde         = Peldevio.ApplicationFramework.Interfaces.IProject;
using PropertiesToolResources = Peldevio.ApplicationFramework.Tools.Properties.Resources;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ProjectOrigin = Peldevio.ApplicationFramework.Interfaces.Events.ProjectOriginEnum;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public partial class Project : ProjectItem, ProjectTypeIde, Core.Api.ProjectOutput.IAdditionalStorage
    {
        #region 内部メソッド

        /// <summary>
        /// Returns true only when a clean ran and succeeded. It cleans only when compilerVersion
        /// differs from Build, and skips cleaning whenever the "NoCleanSwitch" command-line switch
        /// is set.
        /// </summary>
        internal bool CleanBuildFilesIfVersionChanged()
        {
            // When GetServiceSafe yields null, the switch check is skipped and the version
            // comparison alone decides.
            var commandLineService = ServiceContainerCF.GetServiceSafe<ICommandLineService>();
            if (commandLineService != null && commandLineService.CheckSwitch("NoCleanSwitch"))
                return false;

            if (compilerVersion != Build)
                return CleanBuildFiles();

            return false;
        }

        #endregion

        #region プロテクテッドメソッド


        /// <summary>
        /// 生成済みのビルドファイルを削除するメソッド
        /// </summary>
        /// <returns>成功ならtrue</returns>
        protected virtual bool CleanBuildFiles()
        {
            // With no target service there is no generated path to delete, so this counts as
            // failure.
            if (TargetService == null)
                return false;

            // Only the current target's generated path is listed; each entry gets the same
            // delete-and-report handling below.
            var directories = new List<string>
            {
                TargetService.CurrentTargetInfo.GeneratedPath
            };

            foreach (var directory in directories)
            {
                // A directory that doesn't exist counts as success. The first access or I/O
                // failure is logged and returns false at once, leaving later entries untouched.
                try
                {
                    if (DirectoryHelper.Exists(directory))
                    {
                        DirectoryHelper.Delete(directory);
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    log.Error("CLEAN: Can't delete directory", ex);
                    return false;
                }
                catch (IOException ex)
                {
                    log.Error("CLEAN: Can't delete directory", ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ビルドエラーの設定
        /// </summary>
        protected virtual void SetBuildError(bool state)
        {
            // rbq holds the build-error state passed in.
            rbq = state;
        }

        protected override void Load()
        {
            base.Load();
            // IsLoaded becomes true only after the base load has finished.
            IsLoaded = true;
        }

        protected override void Load(string filePath)
        {
#pragma warning disable CS0618
            // Deprecated properties are read before the base load runs.
            LoadDeprecatedProjectProperties();
#pragma warning restore CS0618

            // The project file's folder is the current directory only for the base load, so
            // relative paths inside it resolve there; disposing the helper restores it.
            using (new TemporaryCurrentDirectoryHelper(Path.GetDirectoryName(filePath)))
            {
                base.Load(filePath);
                // Walks the freshly loaded tree so every child points back to its parent.
                SetItemParent(this);  
            }

            // Values applied here are cleared from dirty state by ResetDirty, so a just-loaded
            // project isn't seen as edited.
            SetConfigurablePropertyValues();
            ResetDirty();
            PostLoadProject(filePath);
        }

        protected override IList<string> GetVersionedFiles()
        {
            // The base list is extended with referenced-assembly and directory files; the project
            // file itself is then dropped (Remove takes out its first occurrence only).
            var fileList = base.GetVersionedFiles();

            AddReferencedAssemblyFilesToList(fileList);  
            AddDirectoryFilesToList(fileList);

            fileList.Remove(FilePath);

            return fileList;
        }

        /// <summary>
        /// FeatureDependenciesのMD5ハッシュに衝突がないかチェックする
        /// </summary>
        private static void CheckFeatureDependenciesForHashConflicts(IList<FeatureDependency> dependencies)
        {
            // Compares every pair once; with fewer than two entries nothing runs. A(hash h, type
            // X) and B(hash h, type Y) throw, while the same hash with the same type passes.
            int dependenciesCount = dependencies.Count();
            for (int i = 0; i < dependenciesCount - 1; i++)
            {
                for (int j = i + 1; j < dependenciesCount; j++)
                {
                    if (dependencies[i].Md5Hash == dependencies[j].Md5Hash &&
                        dependencies[i].TypeOfFeature != dependencies[j].TypeOfFeature)
                    {
                        throw new Exception(TextsIde.Project_UpdateFeatureDependencies_ConflictingHashes);
                    }
                }
            }
        }

        protected override async Task OnProjectCreatedAsync()
        {
            // Initial content is created before the dependency is added and before the base
            // handler runs.
            await CreateInitialSolutionContentAsync();

            AddProjectDependency(new Dotnet(this));

            await base.OnProjectCreatedAsync();
        }

        protected override async Task OnProjectOpenedAsync(ProjectOrigin projectOrigin)
        {
            // The handler is attached each time this runs, so list changes mark the project item
            // as changed.
            ReferencedAssemblies.ListChanged += OnReferencedAssembliesListChanged;

            // Only a project whose origin is Newly gets initial content here.
            if (projectOrigin == ProjectOrigin.Newly)
            {
                await CreateInitialSolutionContentAsync();
            }

            await base.OnProjectOpenedAsync(projectOrigin);
        }

        protected virtual void AddReferencedAssembly(string filePath)
        {
            // A missing source file returns silently, without a message.
            if (!File.Exists(filePath))
                return;

            try
            {
                var fileName        = Path.GetFileName(filePath);

                if (!Directory.Exists(ReferencedAssembliesDirectory))
                    Directory.CreateDirectory(ReferencedAssembliesDirectory);

                var referencedPath = Path.Combine(ReferencedAssembliesDirectory, fileName);
                // A file with the same name already in the folder is kept; copying happens only
                // when none exists.
                if (!File.Exists(referencedPath))
                    File.Copy(filePath, referencedPath, true);

                // References are matched by file name, so a name already referenced stops here
                // after the copy step.
                if (IsAssemblyReferenced(fileName))
                    return;
                
                var referencedAddemblyInfo = new ReferencedAssemblyInfo(fileName);
                // The reference is announced before the list entry is added.
                OnReferencedAssemblyAdded(referencedAddemblyInfo);
                ReferencedAssemblies.Add(referencedAddemblyInfo);
            }
            catch (Exception ex)
            {
                // Any failure is shown through the message box service if one exists, and is
                // otherwise dropped.
                var serviceIde = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                if (serviceIde == null)
                    return;

                serviceIde.Show(string.Format(TextsIde.FailedToCopyReferencedAssembly, ex.Message));
            }
        }

        protected virtual void RemoveReferencedAssembly(IReferencedAssemblyInfo referencedAddemblyInfo)
        {
            // Every exception, including from the file delete, is swallowed, so callers get no
            // failure signal.
            try
            {
                if (referencedAddemblyInfo == null)
                    return;

                // The list entry and the removal event are handled only when the entry is present;
                // the file delete below is tried either way.
                if (ReferencedAssemblies.Contains(referencedAddemblyInfo))
                {
                    ReferencedAssemblies.Remove(referencedAddemblyInfo);
                    OnReferencedAssemblyRemoved(referencedAddemblyInfo);
                }

                if (File.Exists(referencedAddemblyInfo.FilePath))
                {
                    File.Delete(referencedAddemblyInfo.FilePath);
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        protected virtual string[] GetBuildDirectories(string sourcePath, string fileName)
        {
            // Returns one directory, "Referenced" under sourcePath.
            var referencedPath = Path.Combine(sourcePath, @"Referenced");

            return new[] { referencedPath };
        }

        protected virtual string[] GetReferencedAssemblies(TargetPlatform buildTarget)
        {
            // The base returns no referenced assemblies for any target.
            return new string[0];
        }

        protected virtual string[] GetBuildFiles(string sourcePath, string fileName)
        {
            var items = new List<string>();

            // The keyboard layout is included only when the on-screen keyboard is enabled, and the
            // icon only when its path is non-empty.
            if (IsOnScreenKeyboardEnabled)
            {
                items.Add(KeyboardLayout.FilePath);
            }

            var applicationIconPath = GetApplicationIconProjectPath();
            if (!string.IsNullOrEmpty(applicationIconPath))
            {
                items.Add(applicationIconPath);
            }

            // The VNC server file is added only on WinCe with VNC enabled; e.g. VNC enabled on
            // another platform yields just the keyboard and icon entries.
            var isVncEnabled = VncServerSettings.VncServerEnabled && CurrentTargetPlatform == TargetPlatform.WinCe;

            if (!isVncEnabled)
                return items.ToArray();

            var fileLocationService = ServiceContainerCF.GetService<IFileLocationService>();

            items.Add(fileLocationService.GetFilePath(VncServerConst.VNC_SERVER_FILENAME));

            return items.ToArray();
        }

        protected override void Save()
        {
#pragma warning disable CS0618
            // Saving mirrors loading: deprecated properties are read and the referenced folder and
            // deploy files are prepared before the base save.
            LoadDeprecatedProjectProperties();
#pragma warning restore CS0618

            CreateReferencedAssembliesDirectory();

            CopyDeployAssemblyFiles();

            using (new TemporaryCurrentDirectoryHelper(Path.GetDirectoryName(FilePath)))
            {
                base.Save();
            }
        }

        private static bool FindItemTypeAndOutputFilePath(IDesignerInfo designerInfo, IProjectItem projectItem)
        {
            // Returns true if this item is a designer item of designerInfo.Type, else searches
            // children depth-first. Select is lazy, so the search stops at the first true;
            // FirstOrDefault gives false when no child matches or there are none.
            var multiInstancesDesignerProjectItem = projectItem as IDesignerProjectItem;
            if (multiInstancesDesignerProjectItem != null &&
                multiInstancesDesignerProjectItem.DesignerType == designerInfo.Type)
            {
                return true;
            }

            return
                projectItem
                .ProjectItems
                .Select(project => FindItemTypeAndOutputFilePath(designerInfo, project))
                .FirstOrDefault(find => find);
        }


        protected virtual List<IDesignerInfo> GetDesignerTypeInfoList()
        {
            // Keeps only visible designers that pass IsUniqueOfType.
            return GetService<ITypeListService>()
                .GetVisibleDesigners()
                .Where(designerInfo => IsUniqueOfType(designerInfo))
                .ToList();
        }

        protected override async Task<(bool,bool)> BuildAsync()
        {
            (bool, bool) ret;
            // 戻り値領域
            ret = await base.BuildAsync();
            // The base result is passed through unchanged.
            return ret;
        }

        protected override Bitmap GetBitmap()
        {
            // Every project shows the same icon resource.
            return PropertiesToolResources.ProjectIcon;
        }

        #endregion

        #region プライベートメソッド
        /// <summary>
        /// Recurses depth-first, setting each child's Parent before descending into it.
        /// </summary>
        private static void SetItemParent(IProjectTreeItem parent)
        {
            foreach (var child in parent.Children)
            {
                child.Parent = parent;
                SetItemParent(child);
            }
        }

        private void OnReferencedAssembliesListChanged(object sender, ListChangedEventArgs e)
        {
            // Any kind of list change, whether add, remove or reset, raises the item-changed
            // notification.
            FireItemChanged();
        }
        #endregion

        #region プロパティ

        #region IsDirty
        /// <summary>
        /// プロジェクトファイル、プロジェクト配下のフォルダ・ファイルのいずれかが更新されているかを取得します。
        /// </summary>
        /// <returns>更新されているかどうか</returns>
        protected override bool IsDirty
        {
            // The project is dirty if the base reports so or any one extension setting is dirty.
            get { return base.IsDirty || ExtensionSettings.Any(e => e.IsDirty); }
        }
        #endregion

        #region SetAllDirty
        /// <summary>
        /// 全てのアイテムを更新する状態に設定します。
        /// </summary>
        protected override void SetAllDirty()
        {
            // The build and publish flags are set before the base call, so both are set when the
            // base logic runs.
            ResetBuildRequirementsFlags();
            base.SetAllDirty();
        }
        #endregion

        #region ResetDirty
        /// <summary>
        ///状態を初期化します。    
        /// </summary>
        protected override void ResetDirty()
        {
            base.ResetDirty();
            // Base state is reset first, then each extension setting, so IsDirty reads false after
            // this.
            ExtensionSettings.ToList().ForEach(e => e.ResetDirty());
        }
        #endregion

        #endregion

    }
}
