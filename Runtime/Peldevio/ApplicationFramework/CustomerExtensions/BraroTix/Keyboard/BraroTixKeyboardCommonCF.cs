/*
 * Builds the extra keyboard-message fields for a keyboard helper. AppendBraroTixFields writes into
 * the caller's StringBuilder, in order: a fixed prefix, optional limit fields, an optional
 * parameter number, then description and unit fields. Quoted fields take the form name,
 * double-quoted value, semicolon; limit fields leave out the quotes. Description and unit values
 * are treated as text IDs and resolved through a multi-language service, which is fetched lazily
 * and kept in a static field.
 */
using System;
using System.Text;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using System.Globalization;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Keyboard
{
    public class BraroTixKeyboardCommonCF
    {
        #region Private Members

        /// <summary>
        /// Cached service, shared by all callers because every member is static.
        /// </summary>
        private static IMultiLanguageServiceCF multiLanguageService;

        #endregion

        #region Constants

        /// <summary>
        /// Longest parameter number kept in the P field; longer values are cut to their first four
        /// characters.
        /// </summary>
        private const int paramNumberMax = 4;

        #endregion

        #region Private Properties

        private static IMultiLanguageServiceCF MultiLanguageService
        {
            get
            {
                // Looked up on first use; while the lookup yields null, each access tries again.
                if (multiLanguageService == null)
                {
                    multiLanguageService = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>();
                }
                return multiLanguageService;
            }
        }

        #endregion

        #region Public Methods

        public static void AppendBraroTixFields(StringBuilder stringBuilder, IKeyboardHelperData keyboardHelperData)
        {
            stringBuilder.Append("SI");
            stringBuilder.Append("H");
            if (keyboardHelperData.ValidateValueOnInput)
            {
                string min = "0";
                string max = "0";
                // Decimal mode formats with the current culture, so the separator follows it. Hex
                // mode casts to int and prints uppercase hex, so any fraction is dropped; for
                // example, a MaxValue of 255 gives "VFF;" and a MinValue of 10 gives "NA;".
                if (!keyboardHelperData.Hex)
                {
                    max = keyboardHelperData.MaxValue.ToString(NumberFormatInfo.CurrentInfo);
                    min = keyboardHelperData.MinValue.ToString(NumberFormatInfo.CurrentInfo);
                }
                else
                {
                    var imax = (int)keyboardHelperData.MaxValue;
                    var imin = (int)keyboardHelperData.MinValue;
                    max = imax.ToString("X");
                    min = imin.ToString("X");
                }

                AppendVbPrimitive(stringBuilder, "V", max);
                AppendVbPrimitive(stringBuilder, "N", min);
            }

            // A null number leaves the field out, while an empty one still writes P with empty
            // quotes; for example, "123456" becomes P"1234";.
            if (keyboardHelperData.BraroTixParameterNumber != null)
            {
                string paramNumber = keyboardHelperData.BraroTixParameterNumber;
                if (keyboardHelperData.BraroTixParameterNumber.Length > paramNumberMax)
                {
                    paramNumber = keyboardHelperData.BraroTixParameterNumber.Substring(0, paramNumberMax);
                }

                AppendPrimitive(stringBuilder, "P", paramNumber);
            }

            // These two fields are written on every call, with empty quotes when no text is found.
            AppendBraroTixParameter("O", stringBuilder, keyboardHelperData.BraroTixParameterDescription);
            AppendBraroTixParameter("U", stringBuilder, keyboardHelperData.BraroTixUnitOfMeasure);
        }

        private static void AppendBraroTixParameter(string parameterName, StringBuilder stringBuilder, object value)
        {
            // The control hands on its bound value as an object: a VariantValue, or a plain value
            VariantValue variantValue = value as VariantValue ?? (value != null ? new VariantValue(value) : null);
            string propertyValue = string.Empty;
            if (variantValue != null)
            {
                // The value is read as an unsigned text ID; if that read or the lookup throws
                // FormatException or OverflowException, the field keeps its empty text.
                try
                {
                    propertyValue = MultiLanguageService.GetTextFromTextID(variantValue.UInt, false, string.Empty);
                }
                catch (FormatException)
                {
                }

                catch (OverflowException)
                {
                }
            }

            AppendPrimitive(stringBuilder, parameterName, propertyValue);
        }

        private static void AppendPrimitive(StringBuilder stringBuilder, string parameterName, string value)
        {
            stringBuilder.Append(parameterName);
            stringBuilder.Append("\"");
            stringBuilder.Append(value);
            stringBuilder.Append("\"");
            stringBuilder.Append(";");
        }

        private static void AppendVbPrimitive(StringBuilder stringBuilder, string parameterName, string value)
        {
            stringBuilder.Append(parameterName);
            stringBuilder.Append(value);
            stringBuilder.Append(";");
        }
        #endregion
    }
}
