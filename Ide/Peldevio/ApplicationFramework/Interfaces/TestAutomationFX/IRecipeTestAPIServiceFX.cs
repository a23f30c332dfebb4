/*
 * A WCF contract returning the item values of a recipe, named by the caller, as objects.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces.TestAutomationFX
{
    [ServiceContract]
    public interface IRecipeTestAPIServiceFX
    {
        [OperationContract]
        IList<object> GetRecipeItemValues(string recipeName);
    }
}
