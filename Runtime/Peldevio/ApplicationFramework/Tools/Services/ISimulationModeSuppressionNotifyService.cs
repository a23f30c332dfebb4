/*
 * Contract for asking whether the application is in simulation mode.
 */
namespace Peldevio.ApplicationFramework.Tools.Services
{
  public interface ISimulationModeSuppressionNotifyService
  {
    bool IsInSimulationMode();
  }
}
