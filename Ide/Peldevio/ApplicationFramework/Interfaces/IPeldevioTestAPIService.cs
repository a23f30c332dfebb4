/*
 * A WCF contract for test queries on the project: whether kinds of items were added, how many
 * items of a given type name exist, and whether it is dirty.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [ServiceContract]
    public interface IPeldevioTestAPIService
    {
        [OperationContract]
        bool IsScreenAdded();

        [OperationContract]
        bool IsControllerAdded();

        [OperationContract]
        bool IsInternalVariableAdded();

        [OperationContract]
        bool IsDesignerAdded(string type);

        [OperationContract]
        int GetNumberOfProjectItems(string type);

        [OperationContract]
        bool IsProjectDirty();
    }
}
