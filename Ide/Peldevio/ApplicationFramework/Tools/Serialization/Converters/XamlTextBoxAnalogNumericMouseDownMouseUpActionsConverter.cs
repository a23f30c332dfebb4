using System.Collections.Generic;
using System.Xml.Linq;

using static Peldevio.ApplicationFramework.Tools.Serialization.Conversion.XmlConverterManager;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converter to replace MouseDown and MouseUp events in the Analog Numeric Text Box in HMI 2.47.
    /// </summary>
    [XmlConverterVersion("2.47.20006")]
    public class XamlTextBoxAnalogNumericMouseDownMouseUpActionsConverter : XamlReplaceActionSourceEventsConverter
    {
        #region Assembly Qualified Names and lists of events to replace

        /// <summary>
        /// This is a short namespace key handed to GetFullXamlTypeName, not a full CLR namespace.
        /// </summary>
        private const string ControlsCLRNamespace = "Controls";

        /// <summary>
        /// Dictionary of event names to replace.
        /// </summary>
        private static Dictionary<string, string> EventNamesToReplace => new Dictionary<string, string>()
         {
             { "MouseDown", "MouseDownPress" }, { "MouseUp", "MouseUpPress" }
         };

        /// <summary>
        /// List of full XAML type names of TextBoxAnalogNumeric.
        /// </summary>
        private static XName[] TextBoxAnalogNumeric => new[]
        {
            GetFullXamlTypeName(Xmlns2010, ControlsCLRNamespace, "TextBoxAnalogNumeric"),
            GetFullXamlTypeName(Xmlns2006, ControlsCLRNamespace, "TextBoxAnalogNumeric"),
        };

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="XamlTextBoxAnalogNumericMouseDownMouseUpActionsConverter"/> class.
        /// </summary>
        public XamlTextBoxAnalogNumericMouseDownMouseUpActionsConverter() : base(EventNamesToReplace, TextBoxAnalogNumeric)
        {
        }
    }
}
