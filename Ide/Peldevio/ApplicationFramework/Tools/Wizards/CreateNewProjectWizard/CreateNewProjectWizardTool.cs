/*
 * Plugs the wizard into the IDE as a tool: when the host asks it to register services, it runs the
 * base registration first, then adds one new wizard service and one new settings service.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    [PeldevioTool]
    public class CreateNewProjectWizardTool : ToolBaseIde
    {
        public CreateNewProjectWizardTool()
        {
            Name = "Create New Project Wizard Tool";
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<ICreateNewProjectWizardService>(new CreateNewProjectWizardService());
            RegisterService<ICreateNewProjectWizardSettingsService>(new CreateNewProjectWizardSettingsService());
        }
    }
}
