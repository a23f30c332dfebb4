/*
 * A WCF contract that returns the properties and the items of a recipe, named by the caller, as
 * property contracts.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [ServiceContract]
    public interface IRecipeTestAPIService
    {
        [OperationContract]
        PropertyDataContract GetProperties(string recipeName);

        [OperationContract]
        PropertyDataContractDictionary<string, PropertyDataContract> GetRecipeItems(string recipeName);
    }
}
