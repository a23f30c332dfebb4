/*
 * Helpers for trend viewer setup: they read and check XML attributes, parse integer and duration
 * strings and mark trend data sources as always active. Failures are logged through the shared
 * logger and reported by a false return instead of an exception, except for the time range
 * conversions, which leave errors to the caller.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using static System.FormattableString;

namespace Peldevio.ApplicationFramework.Tools.TrendViewer
{
    public static partial class TrendDataHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(TrendDataServiceCF));

        /// <summary>
        /// Activates trend plot tags
        /// </summary>
        public static void ActivateTags(IEnumerable<IValue> dataSources)
        {
            // Sources that are not IBasicTag, including null entries, are skipped without notice.
            foreach (var source in dataSources)
            {
                if (source is IBasicTag basicTag)
                {
                    basicTag.AlwaysActive = true;
                }
            }
        }

        public static bool TryReadAttribute(XElement globalDataItemElement, string attributeName, out string attributeValue)
        {
            // Empty attribute values are logged with this overload.
            return TryReadAttribute(globalDataItemElement, attributeName, false, out attributeValue);
        }

        public static bool TryReadAttribute(XElement globalDataItemElement, string attributeName,
            bool ignoreLoggingForMissingAttributeValue, out string attributeValue)
        {
            attributeValue = string.Empty;

            var attribute = globalDataItemElement.Attribute(attributeName);
            // A missing attribute is logged whatever the flag says; the flag only silences the
            // empty-value case.
            if (attribute == null)
            {
                Log.Error(Invariant($"{TrendDataMessages.RouteServiceAttributeMissingMessage} '{attributeName}'"));
                return false;
            }
            if (string.IsNullOrEmpty(attribute.Value))
            {
                if (ignoreLoggingForMissingAttributeValue == false)
                {
                    Log.Error(Invariant($"{TrendDataMessages.RouteServiceAttributeValueMissingMessage} '{attributeName}'"));
                }
                return false;
            }
            attributeValue = attribute.Value;
            return true;
        }

        /// <summary>
        /// Because int.Parse throws before assigning, a failed parse leaves the caller's value
        /// unchanged, which is why it is passed by ref.
        /// </summary>
        public static bool TryParseAttribute(string attributeName, string attributeStringValue, ref int value)
        {
            try
            {
                value = int.Parse(attributeStringValue);
            }
            catch (FormatException)
            {
                Log.Error(TrendDataMessages.RouteServiceAttributeValueInvalidMessage.InvariantFormat(attributeName));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a TimeSpan with the specified time range
        /// </summary>
        public static TimeSpan ParseTimeRange(string timeRangeAttributeValue)
        {
            // Expects an XML duration, so "PT1M30S" yields 90 seconds; other text throws
            // FormatException.
            return XmlConvert.ToTimeSpan(timeRangeAttributeValue);
        }

        public static TimeSpan GetTimeRangeFromDataSource(VariantValue variantValue)
        {
            // The value is read as seconds, so 90.5 gives 1 minute 30.5 seconds.
            return TimeSpan.FromSeconds(variantValue.Double);
        }
    }
}
