/*
 * Configures the inherited source-event converter through its base constructor. It passes a map
 * from ButtonDown to MouseDown and from ButtonUp to MouseUp, plus five source element names. Four
 * of these are under Controls.Controls, and TouchPad is under Controls.Panels.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersionAttribute("2.47.20005")]
    public class XamlRescoMouseDownMouseUpActionsConverter : XamlReplaceActionSourceEventsConverter
    {
        private const string ControlsAssembly = "Controls";

        /// <summary>
        /// This property is expression-bodied, so each read builds a new dictionary. It is read
        /// only once, in the constructor's base call.
        /// </summary>
        private static Dictionary<string, string> eventReplaceMap
            => new Dictionary<string, string>
            {
                {"ButtonDown", "MouseDown"}, {"ButtonUp", "MouseUp"}
            };

        private static XName[] SourceTypes => new[]
        {
            GetFullXamlTypeName("Peldevio.ApplicationFramework.Controls.Controls", ControlsAssembly, "Symbol"),
            GetFullXamlTypeName("Peldevio.ApplicationFramework.Controls.Controls", ControlsAssembly, "RescoMouseAction"),
            GetFullXamlTypeName("Peldevio.ApplicationFramework.Controls.Controls", ControlsAssembly, "RescoToggleSwitch"),
            GetFullXamlTypeName("Peldevio.ApplicationFramework.Controls.Controls", ControlsAssembly, "RescoTwoWayBrushToggleSwitch"),
	        GetFullXamlTypeName("Peldevio.ApplicationFramework.Controls.Panels", ControlsAssembly, "TouchPad"),
        };

        /// <summary>
        /// Both arguments are static members because a constructor initializer cannot reference
        /// instance members.
        /// </summary>
        public XamlRescoMouseDownMouseUpActionsConverter() : base(eventReplaceMap, SourceTypes)
        {
        }
    }
}
