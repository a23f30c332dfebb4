/*
 * A WCF service contract with three operations: switch the target to PC or to CE, and check
 * whether the home tab is selected.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [ServiceContract]
    public interface IPeldevioIdeTestConversionApiService
    {
        [OperationContract]
        void SetToPCTarget();

        [OperationContract]
        void SetToCETarget();

        [OperationContract]
        bool IsHomeTabSelected();
    }
}
