/*
 * A WCF contract that returns the properties and the log items of a data logger, named by the
 * caller, as property contracts.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [ServiceContract]
    public interface IDataLoggerTestAPIService
    {
        [OperationContract]
        PropertyDataContract GetProperties(string dataloggerName);

        [OperationContract]
        PropertyDataContractDictionary<string, PropertyDataContract> GetLogItems(string dataloggerName);
    }
}
