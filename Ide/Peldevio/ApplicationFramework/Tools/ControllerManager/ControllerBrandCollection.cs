/*
 * Observable list of controller brands, adding no members beyond ObservableCollection's change
 * notifications.
 */
namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    using System.Collections.ObjectModel;

    using Peldevio.ApplicationFramework.Interfaces;

    public class ControllerBrandCollection : ObservableCollection<IControllerBrand>
    {

    }
}
