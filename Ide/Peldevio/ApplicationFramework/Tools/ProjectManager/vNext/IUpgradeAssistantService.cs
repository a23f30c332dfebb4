
/*
 * A single call that shows the upgrade assistant to the user.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    public interface IUpgradeAssistantService
    {
        void ShowUpgradeAssistant();
    }
}
