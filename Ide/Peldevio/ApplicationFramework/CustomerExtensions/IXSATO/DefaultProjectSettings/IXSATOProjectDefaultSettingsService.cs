/*
 * Reports a project default setting, AutomaticallyTurnOfBacklight, that is always true, through an
 * explicit interface implementation.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.DefaultProjectSettings
{
    using Interfaces;

    public class IXSATOProjectDefaultSettingsService : IProjectDefaultSettingsService
    {
        bool IProjectDefaultSettingsService.AutomaticallyTurnOfBacklight
        {
            get
            {

                return true;
            }
        }
    }
}
