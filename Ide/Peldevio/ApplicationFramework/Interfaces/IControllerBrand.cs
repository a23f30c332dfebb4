/*
 * Groups controller protocols under one read-only brand name with an image path and image source;
 * protocols are added through AddControllerProtocol and exposed both as a plain list and as an
 * ObservableCollection, which raises change notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IControllerBrand
    {
        string Brand { get; }
        string ImagePath { get; set; }
        ImageSource ImageSource { get; set; }
        void AddControllerProtocol(IControllerProtocol controllerProtocol);
        IList<IControllerProtocol> ControllerProtocolList { get; }
        ObservableCollection<IControllerProtocol> ControllerProtocolCollection { get; }
    }
}
