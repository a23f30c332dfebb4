/*
 * Registers high-priority button-state actions with the designer view control service, one for
 * each of several project item types identified by type name. Each action sets which buttons a
 * designer view control shows. Most of them apply fixed settings. The one for data loggers instead
 * asks the protectable item service whether the logger being shown is enabled, and shows or hides
 * the editing buttons to match. Flags an action does not set are left as they are. The actions
 * replace any previously registered action for the same type name.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DataLogger;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.TemplateProtection
{
    public class TemplateMergeDesignerViewControlActions
    {
        /// <summary>
        /// Resolved lazily and read only when the data logger action runs, not at registration.
        /// </summary>
        private readonly ILazy<IProtectableItemServiceIde> protectableItemService;

        public TemplateMergeDesignerViewControlActions()
            : this(ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>())
        {
        }

        public TemplateMergeDesignerViewControlActions(ILazy<IProtectableItemServiceIde> protectableItemService)
        {
            this.protectableItemService = protectableItemService;
        }

        public void RegisterSetButtonActions()
        {
            // Fetched eagerly, unlike the protectable item service, so the designer view control
            // service must already be registered when RegisterSetButtonActions is called.
            var designerViewControlService = ServiceContainerCF.GetService<IDesignerViewControlService>();
            // On the template project settings view, import and export are hidden but the settings
            // button stays.
            designerViewControlService.ReplaceSetButtonStatesAction(ProjectMerge.Project.TemplateProjectSettings.TypeName,
                                   designerViewControl =>
                                   {
                                            designerViewControl.ShowImportExportButtons = false;
                                            designerViewControl.ShowSettingsButton = true;
                                   },
                buttonStateActionPriority : ButtonStateActionPriority.High);
            
            designerViewControlService.ReplaceSetButtonStatesAction(typeof(DataLogger).FullName,designerViewControl =>
                {
                    // Assumes the control's parent is a DataLoggerDesignerView; any other parent
                    // makes this cast throw InvalidCastException.
                    var designerViewControlParent = (DataLoggerDesignerView) designerViewControl.Parent;
                    // A single enabled flag drives the settings, add and delete buttons and row
                    // creation, so a disabled data logger gets no way to edit or extend it from
                    // this view.
                    var isEnabled = this.protectableItemService.Value.IsEnabled(designerViewControlParent.DataLogger);

                    designerViewControl.ShowSettingsButton = isEnabled;
                    designerViewControl.ShowAddButton = isEnabled;
                    designerViewControl.ShowDeleteButton = isEnabled;
                    designerViewControlParent.AllowCreateNewRow = isEnabled;
                },
                buttonStateActionPriority: ButtonStateActionPriority.High);

            // Face plate instances and their templates both show settings and import/export, and
            // only the template also shows the extra button.
            designerViewControlService.ReplaceSetButtonStatesAction(ProjectMerge.Project.FacePlateInstance.TypeName,
                designerViewControl =>
                {
                    designerViewControl.ShowSettingsButton = true;
                    designerViewControl.ShowImportExportButtons = true;
                },
                buttonStateActionPriority: ButtonStateActionPriority.High);

            designerViewControlService.ReplaceSetButtonStatesAction(ProjectMerge.Project.FacePlateInstanceTemplate.TypeName,
                designerViewControl =>
                {
                    designerViewControl.ShowSettingsButton = true;
                    designerViewControl.ShowExtraButton = true;
                    designerViewControl.ShowImportExportButtons = true;
                },
                buttonStateActionPriority: ButtonStateActionPriority.High);

            // Only import/export is turned on for type definitions; the other buttons keep
            // whatever state the control already has.
            designerViewControlService.ReplaceSetButtonStatesAction(ProjectMerge.Project.FacePlateTypeDefinition.TypeName,
                designerViewControl =>
                {
                    designerViewControl.ShowImportExportButtons = true;
                },
                buttonStateActionPriority: ButtonStateActionPriority.High);

            designerViewControlService.ReplaceSetButtonStatesAction(ProjectMerge.Project.UserManagementConfigurationItem.TypeName,
                designerViewControl =>
                {
                    designerViewControl.ShowSettingsButton = true;
                    designerViewControl.ShowImportExportButtons = true;
                },
                buttonStateActionPriority: ButtonStateActionPriority.High);

            // Schedules are the only type here where buttons are only hidden, with settings and
            // the extra button both switched off.
            designerViewControlService.ReplaceSetButtonStatesAction(ProjectMerge.Project.Schedule.TypeName,
                designerViewControl =>
                {
                    designerViewControl.ShowSettingsButton = false;
                    designerViewControl.ShowExtraButton = false;
                },
                buttonStateActionPriority: ButtonStateActionPriority.High);
        }
    }
}
