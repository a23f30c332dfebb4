using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The project's tags as the project manager reaches them once a project has loaded; the OPC
    /// client tool, which holds the tags, registers it.
    /// </summary>
    internal sealed class EngineeringProjectTagManagerService : IEngineeringProjectTagManagerService
    {
        private readonly ILazy<IProjectManager> projectManager;
        private readonly ILazy<IOpcClientServiceIde> opcClientService;
        private readonly ILazy<ITagChangedNotificationServiceCF> tagChangedNotificationService;

        public EngineeringProjectTagManagerService()
        {
            projectManager = ServiceContainerCF.GetServiceLazy<IProjectManager>();
            opcClientService = ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>();
            tagChangedNotificationService = ServiceContainerCF.GetServiceLazy<ITagChangedNotificationServiceCF>();
        }

        /// <summary>
        /// The tag types are the structured ones; their listeners are told the loaded project's
        /// types are there.
        /// </summary>
        public void NotifyLoadedTagTypes()
        {
            tagChangedNotificationService.Value.FireStructuredTagsChanged();
        }

        /// <summary>
        /// Writes each tag's name and data type, one tag a line, to fileName in the project folder
        /// unless that file exists; the write runs beside the caller, which waits for it at most
        /// timeout.
        /// </summary>
        public void AfterThisLoadGenerateMinimumTagFileIfFileIsAbsent(string fileName, TimeSpan timeout)
        {
            var filePath = Path.Combine(projectManager.Value.Project.FolderPath, fileName);
            if (File.Exists(filePath))
                return;

            var lines = ((IOpcClientServiceCF)opcClientService.Value).GlobalController
                .GetAllTags<IGlobalDataItem>(TagsPredicate.All)
                .Select(tag => tag.Name + "\t" + tag.GlobalDataType)
                .ToArray();

            Task.Run(() => File.WriteAllLines(filePath, lines)).Wait(timeout);
        }
    }
}
