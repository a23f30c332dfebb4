/*
 * A WCF contract that reads a security object's properties, one named group within it, and that
 * group's items, each looked up by security name.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [ServiceContract]
    public interface ISecurityTestAPIService
    {
        [OperationContract]
        PropertyDataContract GetSecurity(string securityName);

        [OperationContract]
        PropertyDataContract GetSecurityGroup(string securityName, string groupName);

        [OperationContract]
        PropertyDataContractDictionary<string, PropertyDataContract> GetSecurityItems(string securityName, string groupName);
    }
}
