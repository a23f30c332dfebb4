/*
 * A WCF service contract that reads an alarm server designer's properties, one named alarm group,
 * and that group's items, each looked up by designer name.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [ServiceContract]
    public interface IAlarmServerTestAPIService
    {
        [OperationContract]
        PropertyDataContract GetAlarmServer(string designerName);

        [OperationContract]
        PropertyDataContract GetAlarmGroup(string designerName, string groupName);

        /// <summary>
        /// Returns the group's items keyed by string.
        /// </summary>
        [OperationContract]
        PropertyDataContractDictionary<string, PropertyDataContract> GetAlarmItems(string designerName, string groupName);
    }
}
