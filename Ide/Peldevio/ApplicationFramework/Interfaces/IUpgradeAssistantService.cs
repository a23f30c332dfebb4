namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Shows the assistant that upgrades a project made with an older version (UpgradeAssistantService implements it).
    /// </summary>
    public interface IUpgradeAssistantService
    {
        void ShowUpgradeAssistant();
    }
}
