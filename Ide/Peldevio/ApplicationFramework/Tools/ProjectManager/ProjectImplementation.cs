/*
 * Private helpers that save and then build the project, list the project with its items, prepare
 * the output, and finish loading according to where the project came from. Loading always awaits
 * the package before any origin-specific steps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using ProjectOrigin = Peldevio.ApplicationFramework.Interfaces.Events.ProjectOriginEnum;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public partial class Project : ProjectItem, IProject, IDynamicPropertyPageSource<IProject>, IDynamicPropertyPageSource, IProjectTreeItem, IAdditionalStorage
    {
        #region Private Methods

        /// <summary>
        /// The first value is true only when the save reported a reload and the build returned
        /// true. The second value is the build's own change flag.
        /// </summary>
        private async Task<(bool, bool)> SaveAndBuildAsync()
        {
            (bool reloadRequired, _) = await SaveChangesAsync();

            // The items are collected after the save finishes, so the build receives them as they
            // are after saving.
            List<IProjectItem> changedItems = GetAllProjectItems().ToList();
            (bool build, bool hasChanges) = await BuildService.Value.BuildAsync(Name, changedItems);

            return (reloadRequired & build, hasChanges);
        }

        private IEnumerable<IProjectItem> GetProjectAndItems()
        {
            // The project itself comes first, followed by its items in the order GetProjectItems
            // returns them.
            yield return this;

            foreach (IProjectItem item in GetProjectItems())
            {
                yield return item;
            }
        }

        private async Task PrepareOutputAsync()
        {
            CreateOutputDirectory();

            await UpdatePackageAsync();
        }

        private async Task LoadFromOriginAsync(ProjectOrigin projectOrigin)
        {
            await LoadPackageAsync(projectOrigin);

            // Origins other than Local and Remote stop once the package is loaded.
            if (projectOrigin == ProjectOrigin.Local)
            {
                CreateOutputDirectory();
                DirectoryHelper.CreateDirectory(OutputFolder);
                RefreshProjectItems();
            }
            else if (projectOrigin == ProjectOrigin.Remote)
            {
                ServiceContainerCF.GetService<IObjectNotificationService>().NotifyObjectChanged(false);
            }
        }

        #endregion
    }
}
