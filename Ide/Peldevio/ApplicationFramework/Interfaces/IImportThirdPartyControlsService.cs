/*
 * Declares one parameterless method that configures third-party controls.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IImportThirdPartyControlsService
    {
        void ConfigureControls();
    }
}
