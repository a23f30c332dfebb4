/*
 * A WCF contract a test uses to check whether a screen object is visible or enabled, and to get
 * the logged-in user.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces.TestAutomationFX
{
    [ServiceContract]
    public interface ISecurityTestAPIServiceFX
    {
        [OperationContract]
        bool GetObjectVisibility(string screenName, string objectName);

        [OperationContract]
        bool GetObjectIsEnabled(string screenName, string objectName);

        [OperationContract]
        string GetLoggedInUser();
    }
}
