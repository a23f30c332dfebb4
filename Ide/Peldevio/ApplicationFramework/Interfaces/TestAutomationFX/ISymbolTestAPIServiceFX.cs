/*
 * A WCF contract a test uses to inspect a symbol object on a screen, found by screen and object
 * name: the image it shows, the symbol's size, the object's position and size, its aspect ratio
 * and stretch flags, and a tag value.
 */
using System.ServiceModel;

namespace Peldevio.ApplicationFramework.Interfaces.TestAutomationFX
{
    [ServiceContract]
    public interface ISymbolTestAPIServiceFX
    {
        [OperationContract]
        string GetCurrentImage(string screenName, string objectName);
        
        /// <summary>
        /// The symbol's height and width are asked for separately from the object's height and
        /// width below.
        /// </summary>
        [OperationContract]
        double GetCurrentSymbolHeight(string screenName, string objectName);
        
        [OperationContract]
        double GetCurrentSymbolWidth(string screenName, string objectName);
        
        [OperationContract]
        double GetObjectLeft(string screenName, string objectName);
        
        [OperationContract]
        double GetObjectTop(string screenName, string objectName);
        
        [OperationContract]
        double GetObjectHeight(string screenName, string objectName);
        
        [OperationContract]
        double GetObjectWidth(string screenName, string objectName);
        
        [OperationContract]
        bool IsLockAspectRatioOn(string screenName, string objectName);
        
        [OperationContract]
        bool IsStretched(string screenName, string objectName);
        
        /// <summary>
        /// The tag value comes back as a double.
        /// </summary>
        [OperationContract]
        double GetTagValue(string screenName, string objectName);
    }
}
