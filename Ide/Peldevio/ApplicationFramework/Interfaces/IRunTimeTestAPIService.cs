/*
 * A WCF contract for tests against a running application: the active screen's name, reading and
 * writing a controller data item by name, and the current security user.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [ServiceContract]
    public interface IRunTimeTestAPIService
    {
        #region Methods

        [OperationContract]
        string GetActiveScreen();

        [OperationContract]
        VariantValue GetControllerDataItemValue(string name);

        [OperationContract]
        bool SetControllerDataItemValue(string name, object value);

        [OperationContract]
        string GetSecurityCurrentUser();

        #endregion
    }
}
