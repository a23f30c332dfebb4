/*
 * Shows the upgrade assistant; it takes no input and returns nothing.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public interface IUpgradeAssistantService
    {
        void ShowUpgradeAssistant();
    }
}
