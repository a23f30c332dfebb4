/*
 * Builds the output and input expression strings that apply gain and offset scaling to a process
 * value, using either static numbers or tag references read from Information Designer XML.
 * GetOffsetAndGainTags walks db:LinkedElement children to find analog or digital tag links whose
 * db:Name matches the offset or gain property, producing Scaling values with the tag name and, for
 * digital links, on/off values. GetExpressionFormatStrings turns each Scaling into a value text (a
 * number, an analog tag address or a scaled digital tag expression), then combines the two into an
 * output formula and its inverse input formula. Problems are reported through the caller's logger
 * together with a number parsed from the property or tag name.
 */
using System;
using System.Globalization;
using System.Xml;
using Peldevio.ApplicationFramework.Resources;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    /// <summary>
    /// Helper class to generation an appropriate Gain / Offset expression
    /// </summary>
    public static class GainOffsetHelper
    {
        /// <summary>
        /// Length of the 'db://' section of a tag name
        /// </summary>
        public const int TagPrefixLength = 5;

        /// <summary>
        /// Fixes the decimal separator to a period, so parsing XML values does not depend on the
        /// current culture's separator.
        /// </summary>
        private static readonly NumberFormatInfo NumberFormatInfo = new NumberFormatInfo
        {
            NumberDecimalSeparator = ".",
        };

        /// <summary>
        /// Computes the formatting expression from gain and offset attributes
        /// </summary>
        /// <param name="gainValue">The gain value</param>
        /// <param name="offsetValue">The offset value</param>
        /// <param name="logger">Method of code to perform to log an error</param>
        /// <param name="dynamicGainProperty">Dynamic property name for gain value</param>
        /// <param name="dynamicOffsetProperty">Dynamic property name for offset value</param>
        /// <returns>Output string format + input string format</returns>
        public static (string outputFormat, string inputFormat) GetExpressionFormatStrings(
            Scaling gainValue,
            Scaling offsetValue,
            Action<string, string, int> logger,
            string dynamicGainProperty,
            string dynamicOffsetProperty)
        {
            // The 1 for gain and 0 for offset are the defaults substituted, and logged, when a
            // digital tag lacks its on or off value.
            var gainPropertyValue = GetStaticOffsetOrGainPropertyValue(
                gainValue,
                1,
                dynamicGainProperty,
                logger);

            var offsetPropertyValue = GetStaticOffsetOrGainPropertyValue(
                offsetValue,
                0,
                dynamicOffsetProperty,
                logger);

            // The offset goes first here, matching the callee's parameter order.
            return GetFormatStringInverseToInputAndMultiplyByFactor(offsetPropertyValue, gainPropertyValue);
        }

        /// <summary>
        /// Given xml info, returns static values for offset or gain
        /// </summary>
        public static (double offset, double gain) GetStaticOffsetAndGain(string offsetPropertyValue, string gainPropertyValue)
        {
            // These defaults leave the value unchanged when text does not parse: offset 0 and gain
            // 1. Example: "2.5" and "abc" give (2.5, 1.0).
            var computedOffset = 0.0;
            var computedGain = 1.0;

            if (double.TryParse(offsetPropertyValue, NumberStyles.Float, NumberFormatInfo, out var offset))
            {
                computedOffset = offset;
            }

            if (double.TryParse(gainPropertyValue, NumberStyles.AllowLeadingSign | NumberStyles.Float, NumberFormatInfo, out var gain))
            {
                computedGain = gain;
            }

            return (computedOffset, computedGain);
        }

        /// <summary>
        /// Reads the tags for Gain and Offset in Information Designer output XML
        /// </summary>
        public static (Scaling gainScaling, Scaling offsetScaling) GetOffsetAndGainTags(
            XmlNode xmlNode,
            string offsetPropertyName,
            string gainPropertyName,
            Func<XmlNode, string> dataConnectionFactory)
        {
            // A property with no matching link is returned as this default-constructed Scaling.
            var offsetTag = new Scaling();
            var gainTag = new Scaling();

            foreach (XmlNode linkedElementNode in xmlNode.ChildNodes)
            {
                if (linkedElementNode.Name.Equals("db:LinkedElement") == false)
                {
                    continue;
                }

                foreach (XmlNode dbModelElementNode in linkedElementNode.ChildNodes)
                {
                    var isDigitalTag = dbModelElementNode.Name.Equals("db:DigitalTagLink");

                    // Both the analog and the digital link are matched by their plain prefixed name.
                    if (dbModelElementNode.Name.Equals("db:AnalogTagLink") == false &&
                        isDigitalTag == false)
                    {
                        continue;
                    }

                    foreach (XmlNode namedDbTagLink in dbModelElementNode.ChildNodes)
                    {
                        if (namedDbTagLink.Name.Equals("db:Name") == false)
                        {
                            continue;
                        }

                        // Both checks test the same name, so if offset and gain share a property
                        // name both get the same tag, and a later matching link overwrites an
                        // earlier one.
                        if (namedDbTagLink.InnerText.Equals(offsetPropertyName))
                        {
                            // The factory receives the tag link element (the parent of db:Name)
                            // and must return the full tag name, whose first TagPrefixLength
                            // characters GetScaling removes.
                            offsetTag = GetScaling(dataConnectionFactory.Invoke(namedDbTagLink.ParentNode), dbModelElementNode, isDigitalTag);
                        }

                        if (namedDbTagLink.InnerText.Equals(gainPropertyName))
                        {
                            gainTag = GetScaling(dataConnectionFactory.Invoke(namedDbTagLink.ParentNode), dbModelElementNode, isDigitalTag);
                        }
                    }
                }
            }

            // Returned as (gain, offset), the reverse of the parameter order.
            return (gainTag, offsetTag);
        }

        /// <summary>
        /// Builds the output as offset + value / gain and the input as (value - offset) * gain,
        /// dropping the offset when it is near zero and the gain when it is near one. Example:
        /// offset "10" and gain "2" give output "10+V/2" and input "(V-10)*2", where V is the
        /// CurrentProcessValue text. Offset "0" with gain "1" gives just V for both.
        /// </summary>
        private static (string outputFormat, string inputFormat) GetFormatStringInverseToInputAndMultiplyByFactor(
            string offsetPropertyValue,
            string gainPropertyValue)
        {
            // A tag expression does not parse as a number, so these fallbacks make both the offset
            // term and the gain term appear in the formulas.
            if (double.TryParse(offsetPropertyValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var offsetValue) == false)
            {
                offsetValue = 1.0;
            }

            if (double.TryParse(gainPropertyValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var gainValue) == false)
            {
                gainValue = 0.0;
            }

            var isZeroOffset = DataTypeHelper.IsZero(offsetValue);

            var applyOffset = isZeroOffset
                ? string.Empty
                : $"{offsetPropertyValue}+";

            // include the gain factor, but exclude if 1.0
            var applyGainFactor = DataTypeHelper.IsEqual(gainValue, 1.0) ? string.Empty
                : "/" + gainPropertyValue;

            var outputString = string.Concat(applyOffset + $"{Texts.TextsIde.CurrentProcessValue}", applyGainFactor);

            var inputString = isZeroOffset
                ? $"{Texts.TextsIde.CurrentProcessValue}"
                : $"{Texts.TextsIde.CurrentProcessValue}-" + offsetPropertyValue;

            if (DataTypeHelper.IsEqual(gainValue, 1.0) == false)
            {
                // if applying offset and the gain is not 1, round brackets to be added to force correct order of evaluation i.e. minus before multiply
                inputString = isZeroOffset ? inputString : "(" + inputString + ")";
                inputString = inputString + "*" + gainPropertyValue;
            }

            return (outputString, inputString);
        }

        /// <summary>
        /// Digital links also take on/off values read from their children; analog links leave both
        /// null.
        /// </summary>
        private static Scaling GetScaling(
            string tagName,
            XmlNode dbModelElementNode,
            bool isDigitalLinkTag)
        {
            double? offValueGap = new double?();
            double? onValueGap = new double?();

            if (isDigitalLinkTag)
            {
                (onValueGap, offValueGap) =
                    GetOnOffValueGap(dbModelElementNode);
            }

            return new Scaling
            {
                TagName = tagName.Substring(TagPrefixLength),
                IsDigital = isDigitalLinkTag,
                OffValue = offValueGap,
                OnValue = onValueGap
            };
        }

        /// <summary>
        /// Returns the integer taken from a fixed position after a "{0}" or "{-1}" marker, such as
        /// "{0}_12" giving 12 through Substring(4). Any other text yields 0.
        /// </summary>
        private static int GetBraceNumber(string braceText)
        {
            var braceValue = "0";

            if (braceText.Contains("{0}"))
            {
                braceValue = braceText.Substring(4);
            }
            else if (braceText.Contains("{-1}"))
            {
                braceValue = braceText.Substring(6);
            }
            // TryParse leaves braceInt at 0 on failure, so text that does not parse yields 0.
            int.TryParse(braceValue, out var braceInt);
            return braceInt;
        }

        /// <summary>
        /// Scans the children for the off and on values and stops as soon as both have parsed, so
        /// later duplicates are ignored; a value that never parses stays null.
        /// </summary>
        private static (double? onvalueGap, double? offValueGap) GetOnOffValueGap(XmlNode dbModelElementNode)
        {
            double? onvalueGap = new double?();
            double? offValueGap = new double?();

            foreach (XmlNode analogDbTag in dbModelElementNode.ChildNodes)
            {
                if (analogDbTag.Name.Equals("db:TagOffValue"))
                {
                    if (double.TryParse(analogDbTag.InnerText, NumberStyles.Float, NumberFormatInfo, out var offValue))
                    {
                        offValueGap = offValue;
                    }
                }

                if (analogDbTag.Name.Equals("db:TagOnValue"))
                {
                    if (double.TryParse(analogDbTag.InnerText, NumberStyles.Float, NumberFormatInfo, out var onValue))
                    {
                        onvalueGap = onValue;
                    }
                }

                if (onvalueGap.HasValue && offValueGap.HasValue)
                {
                    break;
                }
            }

            return (onvalueGap, offValueGap);
        }

        /// <summary>
        /// Returns text standing for the value. With no tag linked, it is the static number. A
        /// digital tag with HasValue set gives a Scale expression built from the on/off values, and
        /// an analog tag gives the tag's AddressH. Any other digital tag is logged as not converted
        /// and falls back to the static number.
        /// </summary>
        private static string GetStaticOffsetOrGainPropertyValue(
            Scaling scaling,
            int defaultBrace,
            string propertyName,
            Action<string, string, int> logger)
        {
            if (string.IsNullOrEmpty(scaling.TagName))
            {
                return scaling.StaticValue.ToString(CultureInfo.InvariantCulture);
            }

            if (scaling.IsDigital && scaling.HasValue)
            {
                // Missing on or off values are replaced by defaultBrace and logged, so .Value
                // below is never read from an empty nullable.
                scaling.OnValue = GetOnOffTagValue(
                    scaling.OnValue,
                    defaultBrace,
                    scaling.TagName,
                    "Db:TagOnValue",
                    logger);

                scaling.OffValue = GetOnOffTagValue(
                    scaling.OffValue,
                    defaultBrace,
                    scaling.TagName,
                    "Db:TagOffValue",
                    logger);

                return $"this.Tag(\"db://{scaling.TagName}\", int561)" +
                    ".Scale(" +
                    scaling.OnValue.Value.ToString(CultureInfo.InvariantCulture) + "," +
                    scaling.OffValue.Value.ToString(CultureInfo.InvariantCulture) + ",0,1)";
            }

            if (scaling.IsDigital == false)
            {
                return $"this.Tag(\"db://{scaling.TagName}\", int561).AddressH";
            }

            logger.Invoke(
                string.Format(Texts.TextsIde.FailedToConvertFormat, propertyName),
                propertyName,
                GetBraceNumber(propertyName));

            return scaling.StaticValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Passes a present value through unchanged; a missing one becomes the default and is
        /// logged with a number taken from the tag name.
        /// </summary>
        private static double? GetOnOffTagValue(
            double? value,
            int defaultBraceValue,
            string tagName,
            string key,
            Action<string, string, int> logger)
        {
            if (value.HasValue == false)
            {
                value = defaultBraceValue;

                logger.Invoke(
                    string.Format(Texts.TextsIde.FailedToGetValueForKey_UseDefault, key, defaultBraceValue),
                    tagName,
                    GetBraceNumber(tagName));
            }

            return value;
        }
    }
}
