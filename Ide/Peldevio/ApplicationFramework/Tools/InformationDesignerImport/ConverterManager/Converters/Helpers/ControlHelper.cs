/*
 * Helps convert controls: it makes a WPF element click-through and disabled, and it walks up an
 * XML tree to the nearest node named after a known control.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;

using Peldevio.ApplicationFramework.Controls;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    public static class ControlHelper
    {
        #region private list of controls

        /// <summary>
        /// Node names are checked with List.Contains, which is an exact, case-sensitive string
        /// match.
        /// </summary>
        private static readonly List<string> Controls = new List<string>
        {
            "WSBarChart",
            "WSBubbleChart",
            "WSButton",
            "WSCheckbox",
            "WSCheckbox",
            "WSCircularGauge",
            "WSDateTimePicker",
            "WSGroupBox",
            "WSImage",
            "WSLabel",
            "WSLinearGauge",
            "WSLineChart",
            "WSListBox",
            "WSLiveGraph",
            "WSMenuButton",
            "WSOECheckBox",
            "WSOELamp",
            "WSOERadioButton",
            "WSOEText",
            "WSOEValue",
            "WSPieChart",
            "WSPressureAndNeedleGage",
            "WSPressureGage",
            "WSProgressBar",
            "WSRadioButton",
            "WSRectangle",
            "WSSlider",
            "WSSpinButton",
            "WSSplitButton",
            "WSTextLabel",
            "WSThermometer",
            "WSToggleSwitch",
            "WSTriangle",
        };

        #endregion

        /// <summary>
        /// Turning off hit testing lets mouse input reach elements underneath; the control is then
        /// disabled as well.
        /// </summary>
        public static void SetClickThroughProperties(UIElement control)
        {
            control.IsHitTestVisible = false;
            DisableControl(control);
        }

        /// <summary>
        /// Sets both the WPF IsEnabled flag and the attached enabled-dynamics value to false.
        /// </summary>
        public static void DisableControl(UIElement control)
        {
            control.IsEnabled = false;
            control.SetValue(EnabledProperties.EnabledDynamicsValueProperty, false);
        }

        /// <summary>
        /// Returns the node itself when its name is listed, otherwise recurses to the parent. For
        /// example, a node under "WSLabel" returns the WSLabel node, and the walk returns null once
        /// ParentNode is null above the top.
        /// </summary>
        public static XmlNode GetControlNode(XmlNode xmlNode)
        {
            if (xmlNode == null) return null;
            if (!Controls.Contains(xmlNode.Name)) return GetControlNode(xmlNode.ParentNode);
            return xmlNode;
        }
    }
}
