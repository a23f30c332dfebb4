/*
 * Rejects a change to a poll group's interval when the new value is below the minimum stored in
 * the template project settings. The check applies only to poll groups not created by the current
 * project. HookUpPollGroupIntervalChanged subscribes Validate, through a handler, to the poll
 * groups' interval-changing event. A rejected change is marked as cancelled on the event arguments
 * and given a message naming the minimum.
 */
using System.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.TemplateProtection
{
    public class PollGroupIntervalValidator
    {
        private readonly ILazy<IOpcClientServiceIde> opcClientService;
        private readonly ILazy<IProtectableItemServiceIde> protectableItemService;
        private readonly ILazy<IProjectManager> projectManager;
        /// <summary>
        /// Set by HookUpPollGroupIntervalChanged and kept, so that unhooking detaches from the same
        /// controller that was hooked.
        /// </summary>
        private IGlobalController opcGlobalController;

        /// <summary>
        /// Resolves all three services lazily from the service container, so none is created until
        /// its Value is first read.
        /// </summary>
        public PollGroupIntervalValidator() : this(ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(), 
                                                   ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>(), 
                                                   ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        public PollGroupIntervalValidator(ILazy<IOpcClientServiceIde> opcClientService,
                                          ILazy<IProtectableItemServiceIde> protectableItemServiceIde,
                                          ILazy<IProjectManager> projectManager)
        {
            Assert.IsNotNull(opcClientService, nameof(opcClientService));

            this.opcClientService = opcClientService;
            this.protectableItemService = protectableItemServiceIde;
            this.projectManager = projectManager;
        }

        public void HookUpPollGroupIntervalChanged()
        {
            // The controller is read here rather than in the constructor, so the OPC client
            // service must be ready by the time hooking happens.
            opcGlobalController = opcClientService.Value.GlobalController;
            Assert.IsNotNull(opcGlobalController, nameof(opcGlobalController));
            ((PollGroups)opcGlobalController.PollGroups).PollGroupIntervalChanging += OnPollGroupIntervalChanging;
        }

        public void UnhookPollGroupIntervalChanged()
        {
            // If hooking never ran, the field is still null and unhooking does nothing.
            if (opcGlobalController != null)
            {
                ((PollGroups)opcGlobalController.PollGroups).PollGroupIntervalChanging -= OnPollGroupIntervalChanging;
            }
        }

        public void Validate(PollGroupIntervalChangingEventArgs pollGroupIntervalChangingEventArgs)
        {
            // Poll groups the current project created itself are not protected, so any interval is
            // accepted for them.
            var protectionForPollGroupIsDisabled = IsProtectedPollGroup(pollGroupIntervalChangingEventArgs.PollGroup) == false;
            if (protectionForPollGroupIsDisabled)
            {
                return;
            }

            // The minimum is read from the current project's template settings each time Validate
            // runs, not cached.
            var projectMinimumPollInterval = TemplateProjectSettings.ReadSettingsSafe(projectManager.Value.Project.TemplateProjectSettings)
                                                                    .ExtensionProjectMinimumPollGroupInterval;
            // The comparison is inclusive; with a minimum of 500, a new value of 500 passes and
            // 499 is rejected.
            var newValueIsValid = pollGroupIntervalChangingEventArgs.NewValue >= projectMinimumPollInterval;
            if (newValueIsValid)
            {
                return;
            }

            // Rather than throwing, the rejection is written onto the event arguments for the code
            // that raised the event to act on.
            pollGroupIntervalChangingEventArgs.Cancel = true;
            pollGroupIntervalChangingEventArgs.ExceptionMessage = string.Format(
                MergeUiTextsIde
                    .PollGroupIntervalCannotBeLessThanIntervalSpecifiedInTemplateProject,
                    projectMinimumPollInterval);
        }
        
        private bool IsProtectedPollGroup(IPollGroup pollGroup)
        {
            // The poll group is cast with "as", so a group that does not implement IProjectGuid
            // reaches the service as null.
            return protectableItemService.Value.IsCreatedByCurrentProject(pollGroup as IProjectGuid) == false;
        }

        private int GetMinimumProtectedPollgroupInterval()
        {
            // Min throws InvalidOperationException if no poll group is protected.
            return
                opcClientService.Value.GlobalController.PollGroups.Where(IsProtectedPollGroup).Min(x => x.Interval);
        }

        private void OnPollGroupIntervalChanging(object sender, PollGroupIntervalChangingEventArgs eventArgs)
        {
            Validate(eventArgs);
        }
    }
}
