/*
 * Rewrites alarm binding modes in a screen designer document during project upgrade.
 * ConvertDesigner takes the first AlarmServer element and passes two sets of runtime resource
 * elements to CheckIfChangesMade: those directly under the screen content and those inside a
 * template container. CheckIfChangesMade edits the XML in place and reports whether anything
 * changed.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Converter class that updates the binding direction of the alarm server bindings in screens
    /// when a project is upgraded.
    /// </summary>
    [XmlConverterVersion("2.22.9")]
    internal class XmlAlarmServerBindingDirectionConverter : XmlConverter 
    {
        private const string AlarmNamespace = "Peldevio.ApplicationFramework.Tools.Alarm";
        private const string AlarmServerTypeName = "AlarmServer";
        private const string LibraryName = "ToolsCF";

        /// <summary>
        /// Only the first AlarmServer match is examined; with none, the document is left as is and
        /// false is returned.
        /// </summary>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            XElement screens = FindElements(document, AlarmNamespace, AlarmServerTypeName, LibraryName).FirstOrDefault();

            if (screens is null)
            {
                return false;
            }
            // Both paths are evaluated into separate variables before combining, so the template
            // container path is still rewritten even when the first path already changed.
            bool converted = CheckIfChangesMade(screens.Elements("screenElement.Content").Elements("ControlContent").Elements("Page.Resources").Elements("ControlContent").Elements("PeldevioVisualisationFramework:RunTime"));
            bool updated = CheckIfChangesMade(screens.Elements("screenElement.Content").Elements("ControlContent").Elements("PeldevioContainer:TemplateContainer").Elements("ControlContent").Elements("Page.Resources").Elements("ControlContent").Elements("PeldevioVisualisationFramework:RunTime"));
            return converted || updated;
        }

        private static bool CheckIfChangesMade(IEnumerable<XElement> screens)
        {
            bool changesMade = false;
            // Each runtime element is handled on its own, so several screens can each have their
            // WriteTo binding changed.
            foreach (XElement screen in screens)
            {
                // getting all the bindings in screen's resources.
                IList<XElement> bindings = screen.Elements("Peldevio.ApplicationFramework.Tools.Alarm.AlarmProvider").ToList();
                if (bindings.Any())
                {
                    // The write-to binding is only looked at when the ActiveAlarmsCount binding
                    // exists and its BindingMode marks it as pushing values to the source.
                    XElement activeAlarmsBinding = bindings.FirstOrDefault(binding => binding.Attribute("PropertyName").Value == "ActiveAlarmsCount");
                    if (activeAlarmsBinding != null)
                    {
                        XAttribute bindingMode = activeAlarmsBinding.Elements("Property").Attributes("BindingMode").FirstOrDefault();
                        if (bindingMode != null)
                        {
                            if (bindingMode.Value == "OneWayToSource" || bindingMode.Value == "Default")
                            {
                                XElement writeToBinding = bindings.FirstOrDefault(binding => binding.Attribute("Label").Value == "WriteTo");
                                if (writeToBinding != null)
                                {
                                    XAttribute writeToMode = writeToBinding.Elements("Property").Elements("Binding").Attributes("Mode").FirstOrDefault();
                                    if (writeToMode != null)
                                    {
                                        // For example, a WriteTo binding with Mode "TwoWay" or
                                        // "Default" becomes "OneWay", while "OneWay" or "OneTime"
                                        // is left unchanged.
                                        if (writeToMode.Value == "TwoWay" || writeToMode.Value == "Default")
                                        {
                                            writeToMode.Value = "OneWay";
                                            changesMade = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
           
            // True if at least one WriteTo mode was rewritten in any runtime element.
            return changesMade;
        }
    }
}
