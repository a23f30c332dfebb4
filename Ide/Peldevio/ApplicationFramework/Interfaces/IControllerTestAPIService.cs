/*
 * A WCF contract that returns the properties and the data items of a controller, named by the
 * caller, as property contracts.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [ServiceContract]
    public interface IControllerTestAPIService
    {
        [OperationContract]
        PropertyDataContract GetProperties(string controllerName);

        [OperationContract]
        PropertyDataContractDictionary<string, PropertyDataContract> GetDataItems(string controllerName);
    }
}
