/*
 * One screen ID and screen name pair from the screen ID XML file; XmlSerializer needs the
 * parameterless constructor.
 */
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    public class ScreenIDInformation
    {
        [XmlElement("ScreenId")]
        public ushort ScreenId { get; set; }
        [XmlElement("ScreenName")]
        public string ScreenName { get; set; }

        public ScreenIDInformation()
        {
        }

        public ScreenIDInformation(ushort screenId, string screenName)
        {
            ScreenId = screenId;
            ScreenName = screenName;
        }
    }
}
