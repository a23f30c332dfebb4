/*
 * Prepares dynamic-content text for the Information Designer import. It rewrites embedded-resource
 * placeholders in dynamic strings, reads a min/max range from supported controls, and assembles
 * binding and converter script text from tag names and constants. Every method is static and keeps
 * no state between calls. The script builders only concatenate or format strings, so tag, screen
 * and helper names are inserted exactly as given.
 */
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Trend;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    using TrendViewer = Peldevio.ApplicationFramework.Controls.Trend.TrendViewer;

    public static class DynamicsHelper
    {
        private const string _defaultQuote = "#-*";

        /// <summary>
        /// Normalize dynamic strings (e.g. IDAssignTags).
        /// Masking the curly brackets after embedded resource names (keys can contain "}")
        /// </summary>
        /// <param name="dynamicString"></param>
        /// <returns></returns>
        public static string NormalizeDynamicItemPlaceholders(string dynamicString)
        {
            // Regex.Matches throws on a null input, so callers must pass a string; an empty string
            // yields no matches and is returned as is.
            var idMatches = Regex.Matches(dynamicString, IGTMigrationConstants.Translation_EmbeddedResourcePlaceholderQuoteRegex);

            // dynamic string does not contain any id tag tranlations
            if (idMatches.Count == 0)
            {
                return dynamicString;
            }

            // Each match is reduced to its start index and length; the sequence is lazy and is
            // enumerated once by the loop below.
            var idMatchCollection = idMatches.Cast<Match>().Select(m => new KeyValuePair<int, int>(m.Index, m.Value.Length));
            var matchValues = new List<KeyValuePair<int, string>>();
            // Position just past the previous match; the text from here up to the next match start
            // becomes the next segment.
            int lastMatchEnd = 0;

            // Example with matches at index 5 (length 2) and index 12 (length 1) in a 20-character
            // string: the first segment is characters 0 to 4, and lastMatchEnd becomes 0+5+2=7.
            // The second segment is characters 7 to 11, and lastMatchEnd becomes 7+5+1=13. The
            // matched text itself is never part of a segment.
            foreach (var match in idMatchCollection)
            {
                var substr = dynamicString.Substring(lastMatchEnd, match.Key - lastMatchEnd);
                matchValues.Add(new KeyValuePair<int, string>(match.Key, substr));
                lastMatchEnd = lastMatchEnd + substr.Length + match.Value;
            }

            var quotedString = new StringBuilder();
            // Each segment is emitted in match order through the new placeholder format, with the
            // segment as argument 0 and the quote as argument 1.
            foreach (var matchValue in matchValues)
            {
                var quote = string.Format(_defaultQuote, matchValue.Key);
                quotedString.AppendFormat(IGTMigrationConstants.Translation_NewEmbeddedResourcePlaceholderRegex, matchValue.Value, quote);
            }
            // Text after the last match (characters 13 to 19 in the example above) is copied
            // unchanged; if the string ends with a match, nothing is appended.
            if (lastMatchEnd < dynamicString.Length)
            {
                var substr = dynamicString.Substring(lastMatchEnd, dynamicString.Length - lastMatchEnd);
                quotedString.Append(substr);
            }

            return quotedString.ToString();
        }

        /// <summary>
        /// Tests the control against five types in a fixed order and returns the range of the first
        /// type that matches, with each bound cast to int. A null or unsupported control gives (0,
        /// 0), which callers cannot tell apart from a real 0..0 range.
        /// </summary>
        public static MinMaxValue GetMinMaxLimitSettings(UIElement examineControl)
        {
            // Common controls supported for setting high/low limit:
            //  1) AnalogNumeric
            //  2) LinearMeter
            //  3) TrendViewer
            //  4) Slider
            //  5) CircularMeter

            var analogNumericFX = examineControl as AnalogNumericFX;
            if (analogNumericFX != null)
            {
                // If these bounds are floating-point, the (int) casts truncate toward zero; for
                // example 99.7 becomes 99 and -0.5 becomes 0.
                return new MinMaxValue((int)analogNumericFX.MinValue, (int)analogNumericFX.MaxValue);
            }
            // ReSharper disable once  SuggestVarOrType_SimpleTypes
            var linearMeter = examineControl as LinearMeter;
            if (linearMeter != null)
            {
                return new MinMaxValue((int)linearMeter.Minimum, (int)linearMeter.Maximum);
            }
            // ReSharper disable once  SuggestVarOrType_SimpleTypes
            var trendViewer = examineControl as TrendViewer;
            if (trendViewer != null)
            {
                return new MinMaxValue((int)trendViewer.ValueScaleMinimum, (int)trendViewer.ValueScaleMaximum);
            }
            // ReSharper disable once  SuggestVarOrType_SimpleTypes
            var slider = examineControl as Slider;
            if (slider != null)
            {
                return new MinMaxValue((int)slider.Minimum, (int)slider.Maximum);
            }
            // ReSharper disable once  SuggestVarOrType_SimpleTypes
            var circularMeter = examineControl as CircularMeter;
            if (circularMeter != null)
            {
                return new MinMaxValue((int)circularMeter.Minimum, (int)circularMeter.Maximum);
            }
            // Fallback for null input and for any control not handled above.
            return new MinMaxValue(0, 0);
        }

        /// <summary>
        /// Generates a script for the dynamic block signals
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="onScreen"></param>
        /// <param name="offScreen"></param>
        /// <returns></returns>
        public static string GenerateDynamicBlockSignalsScript(string tag, string onScreen, string offScreen)
        {
            // Visibility="{Binding [Tag1].[Signals].[Value], Converter={DynamicBlockStatusSignalsConverter}, ConverterParameter={[ConverterMeta FromSignal=all,ConverterType=FromSignal,ConverterNegation=False;
            // [CWStatus].[Screen1],ConverterType=Screen,ConverterNegation=False;
            // [CWStatus].[Screen2],ConverterType=Screen,ConverterNegation=False]}, ConverterCulture={x:Static Globalization:Translatable.DefaultCulture}, Mode=OneWay}"
            return "<Binding Path=\"[" + tag + "].[" + BlockSignalPathNames.SIGNALS + "]." + DataActionTypes.Value + "\" Converter=\"{DynamicBlockStatusSignalsConverter}\" ConverterParameter=\"{[ConverterMeta " +
                $"{IGTMigrationConstants.DynamicBlockStatusSignalsConverter_FromSignal}=all,{IGTMigrationConstants.DynamicBlockStatusSignalsConverter_ConverterType}=FromSignal,{IGTMigrationConstants.DynamicBlockStatusSignalsConverter_ConverterNegation}=False; " +
                $"[CWStatus].[{onScreen}],{IGTMigrationConstants.DynamicBlockStatusSignalsConverter_ConverterType}=Screen,{IGTMigrationConstants.DynamicBlockStatusSignalsConverter_ConverterNegation}=False;" +
                $"[CWStatus].[{offScreen}],{IGTMigrationConstants.DynamicBlockStatusSignalsConverter_ConverterType}=Screen,{IGTMigrationConstants.DynamicBlockStatusSignalsConverter_ConverterNegation}=False]}}\" " +
                $"ConverterCulture=\"{{x:Static {IGTMigrationConstants.Globalization}}}\" Mode=\"OneWay\"/>";
        }

        public static string GenerateAnalogBlockSignalsScript(string tag, string helperMethodName)
        {
            // The result is placeholder A formatted with the helper method name, then the path
            // "[tag].[" plus the signals name plus "]." plus the value name, then placeholder B.
            return string.Format(IGTMigrationConstants.ComplexFormularHelperPlaceholder_A, helperMethodName) + "[" + tag +  "].[" + BlockSignalPathNames.SIGNALS + "]." + DataActionTypes.Value + IGTMigrationConstants.ComplexFormularHelperPlaceholderB;
        }

        /// <summary>
        /// Concatenates the Begin constant, one case per dictionary entry, and the End constant.
        /// Each case is formatted with the entry's key, the "less" constant and the entry's name.
        /// An empty dictionary yields only Begin followed by End. Cases appear in the dictionary's
        /// enumeration order, which is not a sort by key.
        /// </summary>
        public static string GenerateAnalogBlockSignalsHelperScript(Dictionary<int, string> blocksNames)
        {
            var helperScript = IGTMigrationConstants.AnalogBlockStatusSignals_Converter_Begin;

            foreach (var block in blocksNames)
            {
                helperScript += string.Format(IGTMigrationConstants.AnalogBlockStatusSignals_Converter_Case_A, block.Key, IGTMigrationConstants.AnalogBlockStatusSignals_Converter_Case_less, block.Value);
            }

            helperScript += IGTMigrationConstants.AnalogBlockStatusSignals_Converter_End;

            return helperScript;
        }
    }
}
