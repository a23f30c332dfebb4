/*
 * An empty view model that inherits only change notification and service lookup from its base.
 */
namespace ValleNia.Wizard
{
    public class SecurityInfoViewModel : NotifyPropertyChangedBase
    {
    }
}
