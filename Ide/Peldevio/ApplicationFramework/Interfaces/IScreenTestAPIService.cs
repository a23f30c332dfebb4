/*
 * A WCF contract that reads a screen by name, one object on it, all of its objects, and the
 * security settings of one object.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [ServiceContract]
    public interface IScreenTestAPIService
    {
        [OperationContract]
        ScreenDataContract GetScreen(string screenName);

        [OperationContract]
        PropertyDataContract GetScreenObject(string screenName, string objectName);

        /// <summary>
        /// Returns the objects in a plain dictionary keyed by string, not in the property contract
        /// dictionary type used elsewhere.
        /// </summary>
        [OperationContract]
        Dictionary<string, PropertyDataContract> GetScreenObjects(string screenName);

        [OperationContract]
        ScreenObjectSecurityDataContract GetScreenObjectSecurityInfo(string screenName, string objectName);
    }
}
