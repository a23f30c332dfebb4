/*
 * Queries controller data: all controllers, the brand collection, a brand's protocols in sorted
 * order, the OPC servers installed on a given node, and a brand image looked up from a ProgID.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IControllerManager
    {      
        IList<IController> GetControllers();
        ObservableCollection<IControllerBrand> GetControllerBrandCollection();
        IList<IControllerProtocol> GetSortedProtocolListForBrand(string brandName);
        IList<IOPCServer> GetListOfInstalledOPCServers(string node);
        ImageSource GetBrandImageFromProgID(string progID);
    }
}
