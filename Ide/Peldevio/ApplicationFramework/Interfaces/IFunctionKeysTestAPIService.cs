/*
 * A WCF contract that returns the properties and the items of a function keys object, named by the
 * caller, as property contracts.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [ServiceContract]
    public interface IFunctionKeysTestAPIService
    {
        [OperationContract]
        PropertyDataContract GetProperties(string functionkeysName);

        [OperationContract]
        PropertyDataContractDictionary<string, PropertyDataContract> GetFunctionKeysItems(string functionkeysName);
    }
}
