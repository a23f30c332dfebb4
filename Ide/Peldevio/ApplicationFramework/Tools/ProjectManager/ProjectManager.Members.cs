using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The members the other parts of the project manager call that none of them holds.
    /// </summary>
    public partial class ProjectManager : ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
    {
        /// <summary>The longest a project file's full path may be (the Windows path limit).</summary>
        private const int MaxProjectPathLength = 260;

        /// <summary>The longest a project name may be (the name length the name creation service allows).</summary>
        private const int ProjectNameLengthConstraint = 84;

        /// <summary>The reason an open of a project in the old format failed, as reported to listeners.</summary>
        private const string OLD_PROJECT_FORMAT_REASON = "The project is in an old project format.";

        /// <summary>Information about the open project; cleared when it closes.</summary>
        private object m_ProjectInfo;

        /// <summary>
        /// Has the command manager re-evaluate whether each registered command can run; with
        /// requery set, the commands bound in the WPF UI are asked again as well.
        /// </summary>
        private void RefreshCommandStates(bool requery)
        {
            GetServiceSafe<ICommandManagerService>()?.RefreshCommandStates();

            if (requery)
            {
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Removes the generated build files of the last build, so the build writes them anew.
        /// A folder that cannot be removed is reported and stops the build.
        /// </summary>
        private bool CleanBeforeBuild()
        {
            try
            {
                DirectoryHelper.DeleteIfExists(Path.Combine(Project.FolderPath, generatedBuildFiles));
                return true;
            }
            catch (IOException ex)
            {
                HandleException(ex, TextsIde.PreparingBuild);
            }
            catch (UnauthorizedAccessException ex)
            {
                HandleException(ex, TextsIde.PreparingBuild);
            }

            return false;
        }

        /// <summary>
        /// Removes the build files and the generated build files below the project folder, so a
        /// rebuild starts from nothing. A folder that cannot be removed throws.
        /// </summary>
        private void CleanProvisioningFiles()
        {
            DirectoryHelper.DeleteIfExists(Path.Combine(Project.FolderPath, buildFiles));
            DirectoryHelper.DeleteIfExists(Path.Combine(Project.FolderPath, generatedBuildFiles));
        }

        /// <summary>
        /// Takes the startup screen out of the project and flags it for deletion; false when the
        /// project holds no designer of that name.
        /// </summary>
        private bool DeleteStartupScreen()
        {
            var startupScreen = Project.GetChild(Project.StartupScreen) as IDesignerProjectItem;
            if (startupScreen == null)
            {
                return false;
            }

            Project.RemoveChildItem(startupScreen);
            FlagForDeletion(startupScreen);
            return true;
        }

        /// <summary>
        /// Whether the open project already holds a designer of the type.
        /// </summary>
        private bool ContainsDesignerType(Type designerType)
        {
            return Project.GetDesignerProjectItems(designerType).Any();
        }

        /// <summary>
        /// Passes a change of the recent projects list on to the manager's listeners.
        /// </summary>
        private void OnRecentProjectsListServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            projectRecentsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Whether a designer type carries the name (a project must not be named like one).
        /// </summary>
        private bool IsExistingDesignerItem(string name)
        {
            return ServiceContainerCF.GetService<ITypeListService>().GetDesigners()
                .Any(designer => string.Equals(((ITypeInfo)designer).Type.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Whether the open project holds an item of the name, whose file a project of that name
        /// would meet in the project folder.
        /// </summary>
        private bool IsExistingDesignerPath(string name)
        {
            return Project != null && Project.GetChild(name) != null;
        }
    }

    /// <summary>
    /// The file extensions of a project.
    /// </summary>
    internal static class ProjectExtensions
    {
        /// <summary>The length of the longest of the project file and compressed project extensions.</summary>
        public static int LongestExtensionLength
        {
            get
            {
                return Math.Max(Common.Brand.BrandConstants.ProjectFileExtension.Length, ProjectConstants.COMPRESSED_PROJECT_EXTENSION.Length);
            }
        }
    }

    /// <summary>
    /// The version part of a versioned project's name.
    /// </summary>
    internal static class VersionConstants
    {
        /// <summary>The characters a versioned name ends in: its version number's digits.</summary>
        public const string VersionSuffix = "0123456789";
    }
}
