/*
 * A WCF contract for scheduler tests: reading a controller's data tag value, checking whether it
 * is set, and listing scheduled jobs for a given status.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces.TestAutomationFX
{
    [ServiceContract]
    public interface ISchedulerTestAPIServiceFX
    {
        [OperationContract]
        int GetDataValue(string controllerName, string dataTagName);

        [OperationContract]
        bool IsDataTagValueSet(string controllerName, string dataTagName);

        [OperationContract]
        IList<string> AllScheduledJobs(IList<string> listOfAllScheduledJobs, string jobStatus);
    }
}
