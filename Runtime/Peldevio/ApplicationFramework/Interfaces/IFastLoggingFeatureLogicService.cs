/*
 * Checks whether fast logging is available and gives its minimum log and poll-group intervals,
 * each taking an optional panel name.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IFastLoggingFeatureLogicService
  {
    bool IsFeatureAvailable(string panelName = null, bool checkStorageSetting = true);
    double GetMinLogInterval(string panelName = null);
    int GetPollGroupMinInterval(string panelName = null);
  }
}
