/*
 * A WCF contract that lets a test switch the IDE target between PC and CE, and check whether the
 * home tab is selected.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [ServiceContract]
    public interface IPeldevioIDETestAPIService
    {
        [OperationContract]
        void SetToPCTarget();

        [OperationContract]
        void SetToCETarget();

        [OperationContract]
        bool IsHomeTabSelected();
    }
}
