/*
 * A WCF contract a test uses to read one screen object's position and size, its fill and outline
 * start colours, and its visibility, each found by screen and object name.
 */
using System.ServiceModel;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces.TestAutomationFX
{
    [ServiceContract]
    public interface IDynamicsTestAPIServiceFX
    {
        /// <summary>
        /// Left, top, height and width come back as doubles.
        /// </summary>
        [OperationContract]
        double GetObjectLeft(string screenName, string objectName);

        [OperationContract]
        double GetObjectTop(string screenName, string objectName);

        [OperationContract]
        double GetObjectHeight(string screenName, string objectName);

        [OperationContract]
        double GetObjectWidth(string screenName, string objectName);

        /// <summary>
        /// Colours come back as System.Drawing.Color values.
        /// </summary>
        [OperationContract]
        Color GetObjectFillStartColor(string screenName, string objectName);

        [OperationContract]
        Color GetObjectOutlineStartColor(string screenName, string objectName);

        [OperationContract]
        bool GetObjectVisibility(string screenName, string objectName);
    }
}
