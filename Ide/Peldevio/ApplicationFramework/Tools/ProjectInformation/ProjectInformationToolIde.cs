/*
 * Extends the runtime ProjectInformationToolCF for the IDE by publishing its tag infos through the
 * system tag service of SystemTagToolIde. Init registers the runtime version and project-name tags
 * for every target, and registers the four screen-related tags only for targets that are not
 * headless. Opening a project, or renaming one, reruns UpdateSystemTags. That method writes the
 * current project name into the tag's initial value and pushes it to the service.
 */
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.SystemTag;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.ProjectInformation
{
    [Export(typeof(ITool))]
    [DependentUpon(typeof(SystemTagToolIde))]
    public class ProjectInformationToolIde : ProjectInformationToolCF
    {
        private ISystemTagServiceIde _systemTagService;

        /// <summary>
        /// Resolved on first use and then cached. A null result is not cached, so it is requested
        /// again on the next access.
        /// </summary>
        private ISystemTagServiceIde SystemTagService => _systemTagService ?? (_systemTagService = GetService<ISystemTagServiceIde>());

        protected override void Init()
        {
            base.Init();
            Name = "ProjectInformationTool";

            SystemTagService.Register(RuntimeVersion);
            SystemTagService.Register(ProjectNameTagInfo);

            // The same predicate is used for all four screen tags below: the target argument
            // decides, and the second argument is ignored.
            SystemTagService.RegisterTargetDependent(new TargetDependentSystemTag
            {
                SystemTagInfo = CurrentScreenNameTagInfo,
                IsSupported = (t, r) => !t.IsHeadless
            });

            SystemTagService.RegisterTargetDependent(new TargetDependentSystemTag
            {
                SystemTagInfo = ScreenUpdateTimeTagInfo,
                IsSupported = (t, r) => !t.IsHeadless
            });

            SystemTagService.RegisterTargetDependent(new TargetDependentSystemTag
            {
                SystemTagInfo = NewScreenIDTagInfo,
                IsSupported = (t, r) => !t.IsHeadless
            });

            SystemTagService.RegisterTargetDependent(new TargetDependentSystemTag
            {
                SystemTagInfo = CurrentScreenIDTagInfo,
                IsSupported = (t, r) => !t.IsHeadless
            });


            // Only renames whose sender is an IProject refresh the tag; renames of any other
            // object are ignored.
            GetService<INameService>().AfterRename += (sender, args) =>
            {
                if (args.Sender is IProject)
                {
                    UpdateSystemTags();
                }
            };


            GetService<IProjectManager>().ProjectOpened += (sender, args) => UpdateSystemTags();

        }

        private void UpdateSystemTags()
        {
            ProjectNameTagInfo.InitialValue = ProjectName;
            SystemTagService.UpdateInitialValues(ProjectNameTagInfo);
        }

        private string ProjectName
        {
            get
            {
                var projectManager = GetService<IProjectManager>();
                // With no open project the tag receives an empty string rather than null.
                return projectManager.Project == null ? string.Empty : projectManager.Project.Name;
            }
        }

    }
}
