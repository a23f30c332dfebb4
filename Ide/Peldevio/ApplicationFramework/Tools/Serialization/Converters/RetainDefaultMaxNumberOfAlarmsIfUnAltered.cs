using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Add MaxNumberOfAlarms parameter on AlarmServer Instance element on HMI file when it is missing.
    /// This converter is used for changing the xml dom of the application based on changes done to the MaxNumberOfAlarms parameters in AlarmServer type.
    /// </summary>
    [XmlConverterVersion("2.20.30258")]
    public class RetainDefaultMaxNumberOfAlarmsIfUnAltered : XamlConverter
    {
        private const int DefaultMaxNumberOfAlarms = 1000;
        private const string MaxNumberOfAlarmsAttribute = "MaxNumberOfAlarms";
        private const string AlarmServerTypeString = "Peldevio.ApplicationFramework.Tools.Alarm.AlarmServer";

        /// <summary>
        /// Converts the HMI file
        /// </summary>
        /// <param name="folderPath">Project folder path</param>
        /// <param name="document">HMI file Document</param>
        /// <returns>True when conversion for the specified document is successful, false otherwise</returns>
		protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // Only direct Object children of the root are searched and the first AlarmServer match
            // wins; an Object without the type attribute throws.
            var alarmServerInstance = document.Root.Elements("Object")
                                 .Select(a => new { Source = a, Type = a.Attribute(XmlConverterManager.TypeAttributeName).Value })
                                 .Where(a => a.Type.StartsWith(AlarmServerTypeString))
                                 .Select(a => a.Source).FirstOrDefault();
            if (alarmServerInstance == null)
                return false;

            // An existing MaxNumberOfAlarms value is kept, so a user-set limit is never
            // overwritten and a second run changes nothing.
            if (NoAlteration(alarmServerInstance)){
                return false;
            }
           
            // Written as the string "1000".
            var maxNumberOfAlarmsConstraint = new XAttribute(MaxNumberOfAlarmsAttribute, DefaultMaxNumberOfAlarms);
            alarmServerInstance.Add(maxNumberOfAlarmsConstraint);
            return true;
        }

        /// <summary>
        /// This method checks if the MaxNumberOfAlarms tag attribute exists or not.
        /// </summary>
        /// <param name="instance">Alarm Server Instance</param>
        private bool NoAlteration(XElement instance)
        {
            return instance.Attribute(MaxNumberOfAlarmsAttribute) != null;
        }
    }
}
