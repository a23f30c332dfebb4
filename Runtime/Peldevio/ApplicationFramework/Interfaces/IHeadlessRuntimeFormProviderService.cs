/*
 * Creates the runtime Windows Forms form, in simulation mode or not.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IHeadlessRuntimeFormProviderService
  {
    System.Windows.Forms.Form CreateRuntimeForm( bool isSimulationMode );
  }
}
