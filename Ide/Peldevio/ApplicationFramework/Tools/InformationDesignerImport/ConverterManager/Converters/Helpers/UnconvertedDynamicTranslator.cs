/*
 * Turns a property name from an unsupported dynamic into a readable resource text. Both lookup
 * tables are filled once in the constructor. One table is keyed by property name alone, and the
 * other by property name together with element name. Numbered property families are expanded from
 * a format text into one entry per number. Property names are lowercased before lookup, so
 * matching ignores case. Element-specific entries win over general ones, and a name with no entry
 * comes back unchanged.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    /// <summary>
    /// Maps property names of unsupported dynamics to readable texts.
    /// </summary>
    public class UnconvertedDynamicTranslator
    {
        /// <summary>
        /// Keys are lowercase property names, including the generated numbered ones such as "text0"
        /// through "text52".
        /// </summary>
        private readonly IDictionary<string, string> _fixedTranslation;
        /// <summary>
        /// Keys pair a lowercase property name with an element name. The element name is compared
        /// exactly as given, with no case folding.
        /// </summary>
        private readonly IDictionary<KeyValuePair<string, string>, string> _variablesTranslation;

        /// <summary>
        /// Dictionary.Add throws on a duplicate key. Any new entry therefore must not clash with an
        /// existing name or with a generated numbered key, such as "gain" plus a number.
        /// </summary>
        public UnconvertedDynamicTranslator()
        {
            _fixedTranslation = new Dictionary<string, string>();
            FillFixedTranslation();

            _variablesTranslation = new Dictionary<KeyValuePair<string, string>, string>();
            FillVariablesTranslation();;
        }

        /// <summary>
        /// For example, ("ModStyle", "Pushbutton") lowercases to "modstyle" and hits the pair
        /// table, giving the button style text. ("ModStyle", "Rectangle") misses the pair table and
        /// falls back to the border style text. ("Foo", "Rectangle") returns "Foo".
        /// </summary>
        public string GetTranslation(string propertyNameInInformationDesigner, string elementName)
        {
            // The name is lowercased here despite the variable name. A null property name throws
            // at this call.
            var propertyNameToUpper = propertyNameInInformationDesigner.ToLower();

            KeyValuePair<string, string> propertyElementPair = new KeyValuePair<string, string>(propertyNameToUpper, elementName);
            // The pair table is checked first, so an element-specific text overrides the general
            // text for the same property.
            if (_variablesTranslation.ContainsKey(propertyElementPair))
                return _variablesTranslation[propertyElementPair];

            if (_fixedTranslation.ContainsKey(propertyNameToUpper))
                return _fixedTranslation[propertyNameToUpper];            

            // The original name is returned with its original casing, not the lowercased form.
            return propertyNameInInformationDesigner;
        }        

        /// <summary>
        /// Both entries give the button style text. Only the property part is lowercased at lookup,
        /// so the element must arrive as exactly "Pushbutton" or "borderstyle".
        /// </summary>
        private void FillVariablesTranslation()
        {
            // Without this entry, "modstyle" on a push button would fall through to the general
            // border style text.
            _variablesTranslation.Add(new KeyValuePair<string, string>("modstyle", "Pushbutton"), Resources.Texts.TextsIde.InformationDesignerDynamicButtonStyle);
            _variablesTranslation.Add(new KeyValuePair<string, string>("modstyle", "borderstyle"), Resources.Texts.TextsIde.InformationDesignerDynamicButtonStyle);
        }

        /// <summary>
        /// Plain names are added first and numbered families after them. All keys must be lowercase
        /// because lookups lowercase the input.
        /// </summary>
        private void FillFixedTranslation()
        {
            _fixedTranslation.Add("xstart", Resources.Texts.TextsIde.InformationDesignerDynamicXStart);
            _fixedTranslation.Add("xend", Resources.Texts.TextsIde.InformationDesignerDynamicXEnd);
            _fixedTranslation.Add("ystart", Resources.Texts.TextsIde.InformationDesignerDynamicYStart);
            _fixedTranslation.Add("yend", Resources.Texts.TextsIde.InformationDesignerDynamicYEnd);
            _fixedTranslation.Add("scale", Resources.Texts.TextsIde.InformationDesignerDynamicScale);
            _fixedTranslation.Add("box", Resources.Texts.TextsIde.InformationDesignerDynamicBox);
            _fixedTranslation.Add("dayofweek", Resources.Texts.TextsIde.InformationDesignerDynamicDayOfWeek);
            _fixedTranslation.Add("radius", Resources.Texts.TextsIde.InformationDesignerDynamicRadius);
            _fixedTranslation.Add("needlecolor", Resources.Texts.TextsIde.InformationDesignerDynamicNeedleColor);
            _fixedTranslation.Add("scaleticks", Resources.Texts.TextsIde.InformationDesignerDynamicScaleTicks);
            _fixedTranslation.Add("texton", Resources.Texts.TextsIde.InformationDesignerDynamicTextOn);
            _fixedTranslation.Add("alignment", Resources.Texts.TextsIde.InformationDesignerDynamicAlignment);
            _fixedTranslation.Add("fonteffects", Resources.Texts.TextsIde.InformationDesignerDynamicFontEffects);
            _fixedTranslation.Add("fontcolor", Resources.Texts.TextsIde.InformationDesignerDynamicFontColor);
            _fixedTranslation.Add("font", Resources.Texts.TextsIde.InformationDesignerDynamicFont);
            _fixedTranslation.Add("textoff", Resources.Texts.TextsIde.InformationDesignerDynamicTextOff);
            _fixedTranslation.Add("thick", Resources.Texts.TextsIde.InformationDesignerDynamicThick);
            _fixedTranslation.Add("fill", Resources.Texts.TextsIde.InformationDesignerDynamicFill);
            _fixedTranslation.Add("aspectratio", Resources.Texts.TextsIde.InformationDesignerDynamicAspectRatio);
            _fixedTranslation.Add("zerofill", Resources.Texts.TextsIde.InformationDesignerDynamicZeroFill);
            _fixedTranslation.Add("borderstyle", Resources.Texts.TextsIde.InformationDesignerDynamicBorderStyle);
            _fixedTranslation.Add("gain", Resources.Texts.TextsIde.InformationDesignerDynamicGain);
            _fixedTranslation.Add("max", Resources.Texts.TextsIde.InformationDesignerDynamicMax);
            _fixedTranslation.Add("min", Resources.Texts.TextsIde.InformationDesignerDynamicMin);
            _fixedTranslation.Add("decimals", Resources.Texts.TextsIde.InformationDesignerDynamicDecimals);
            _fixedTranslation.Add("operatorinput", Resources.Texts.TextsIde.InformationDesignerDynamicOperatorInput);
            _fixedTranslation.Add("angle", Resources.Texts.TextsIde.InformationDesignerDynamicAngle);
            _fixedTranslation.Add("positions", Resources.Texts.TextsIde.InformationDesignerDynamicPositions);
            _fixedTranslation.Add("offset", Resources.Texts.TextsIde.InformationDesignerDynamicOffset);
            _fixedTranslation.Add("securitylevel", Resources.Texts.TextsIde.InformationDesignerDynamicSecurityLevel);
            _fixedTranslation.Add("showdate", Resources.Texts.TextsIde.InformationDesignerDynamicShowDate);
            _fixedTranslation.Add("showtime", Resources.Texts.TextsIde.InformationDesignerDynamicShowTime);
            _fixedTranslation.Add("showsymbol", Resources.Texts.TextsIde.InformationDesignerDynamicShowSymbol);
            _fixedTranslation.Add("time", Resources.Texts.TextsIde.InformationDesignerDynamicTime);
            _fixedTranslation.Add("textposition", Resources.Texts.TextsIde.InformationDesignerDynamicTextPosition);
            _fixedTranslation.Add("blocknr", Resources.Texts.TextsIde.InformationDesignerDynamicBlockNumber);
            _fixedTranslation.Add("symbol", Resources.Texts.TextsIde.InformationDesignerDynamicSymbol);
            _fixedTranslation.Add("symbolpos", Resources.Texts.TextsIde.InformationDesignerDynamicSymbolPosition);
            _fixedTranslation.Add("date", Resources.Texts.TextsIde.InformationDesignerDynamicDate);
            _fixedTranslation.Add("listlineno", Resources.Texts.TextsIde.InformationDesignerDynamicListLineNo);
            _fixedTranslation.Add("showdayofweek", Resources.Texts.TextsIde.InformationDesignerDynamicShowDayOfWeek);
            _fixedTranslation.Add("modcolor", Resources.Texts.TextsIde.InformationDesignerDynamicButtonColor);
            // This is the fallback text for "modstyle" on elements without a pair entry.
            _fixedTranslation.Add("modstyle", Resources.Texts.TextsIde.InformationDesignerDynamicBorderStyle);
            _fixedTranslation.Add("moddir", Resources.Texts.TextsIde.InformationDesignerDynamicDirection);
            _fixedTranslation.Add("showactive", Resources.Texts.TextsIde.InformationDesignerDynamicShowActive);
            _fixedTranslation.Add("showrepeatcount", Resources.Texts.TextsIde.InformationDesignerDynamicShowRepeatCount);
            _fixedTranslation.Add("enableoperatoracknowledge", Resources.Texts.TextsIde.InformationDesignerDynamicEnableOperatorAcknowledge);
            _fixedTranslation.Add("scaledivision", Resources.Texts.TextsIde.InformationDesignerDynamicScaleDivision);
            _fixedTranslation.Add("indicator", Resources.Texts.TextsIde.InformationDesignerDynamicIndicator);
            _fixedTranslation.Add("gridcolor", Resources.Texts.TextsIde.InformationDesignerDynamicGridColor);
            _fixedTranslation.Add("scalecolor", Resources.Texts.TextsIde.InformationDesignerDynamicScaleColor);
            _fixedTranslation.Add("grid", Resources.Texts.TextsIde.InformationDesignerDynamicGrid);
            _fixedTranslation.Add("timerange", Resources.Texts.TextsIde.InformationDesignerDynamicTimeRange);
            _fixedTranslation.Add("libraryno", Resources.Texts.TextsIde.InformationDesignerDynamicLibraryNumber);
            _fixedTranslation.Add("choicemin", Resources.Texts.TextsIde.InformationDesignerDynamicManeuverableMinimum);
            _fixedTranslation.Add("choicemax", Resources.Texts.TextsIde.InformationDesignerDynamicManeuverableMaximum);

            // Ranges include both ends. For example, (1, 2, "arc", format) adds "arc1" and "arc2",
            // and (0, 52, "text", ...) adds 53 keys, "text0" through "text52".
            AddNumberedTranslations(1, 2, "arc", Resources.Texts.TextsIde.InformationDesignerDynamicArcLimit);
            AddNumberedTranslations(1, 8, "curve", Resources.Texts.TextsIde.InformationDesignerDynamicColorCurve);
            AddNumberedTranslations(0, 52, "text", Resources.Texts.TextsIde.InformationDesignerDynamicTextRow);
            AddNumberedTranslations(1, 8, "gain", Resources.Texts.TextsIde.InformationDesignerDynamicGainCurve);
            AddNumberedTranslations(1, 8, "offset", Resources.Texts.TextsIde.InformationDesignerDynamicOffsetCurve);
            AddNumberedTranslations(1, 4, "arccolor", Resources.Texts.TextsIde.InformationDesignerDynamicArcColor);
            // These keys do not collide with the plain "operatorinput" entry, because every
            // generated key carries a number suffix.
            AddNumberedTranslations(0, 52, "operatorinput", Resources.Texts.TextsIde.InformationDesignerDynamicEnabledOperatorInputNumber);
            AddNumberedTranslations(0, 46, "symbol", Resources.Texts.TextsIde.InformationDesignerDynamicSymbolNumber);
        }

        /// <summary>
        /// The number is appended directly to propertyName, and the same number is the format
        /// argument for the text. If first is greater than last, nothing is added. A placeholder
        /// other than {0} in translationFormat makes string.Format throw a FormatException.
        /// </summary>
        private void AddNumberedTranslations(int first, int last, string propertyName, string translationFormat)
        {
            for (int i = first; i <= last; i++)
                _fixedTranslation.Add(string.Format("{0}{1}", propertyName, i), string.Format(translationFormat, i));
        }
    }
}
