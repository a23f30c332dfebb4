/*
 * Takes the alarm item built by the parent converter and finds a numbered placeholder in its
 * dynamic string text. It removes that placeholder and has a subclass insert dynamic content at
 * the character index where it was found. CreateDynamicText is the entry point: subclasses
 * implement CreateDynamicString and may override CreateTag to change the data connection used.
 * After the insertion, the text of the last dynamic item is registered as a designer resource.
 * That text is then written into, or appended to, the resource's value for each language key in
 * the repository's multi-language library.
 */
using System;
using System.Globalization;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// The base converter class for alarm dynamic text converters.
    /// </summary>
    public abstract class AlarmDynamicTextConverterBase : ConverterBase
    {
        #region Protected Methods
        /// <summary>
        /// Create the dynamic text string.
        /// </summary>
        /// <param name="alarmItem">The alarm item.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="position">The position.</param>
        protected abstract void CreateDynamicString(IAlarmItem alarmItem, string tag, int position);

        /// <summary>
        /// Creates the dynamic text.
        /// </summary>
        protected void CreateDynamicText()
        {
            int position = 0;

            // The parent converter must already have produced its object; if it is missing or not
            // an IAlarmItem, only a warning is logged and the alarm text stays unchanged.
            var alarmItem = ParentConverter.ConvertedObject as IAlarmItem;
            if (alarmItem == null)
            {
                ConverterManager.ImportLogger.LogWarning(Resources.Texts.TextsIde.FailedToCreateDynamicTextForAlarmItem);
                return;
            }

            var tag = CreateTag();
            // The Position attribute selects which numbered placeholder to look for; it is not a
            // character offset, which comes from the search in ReplacePlaceholderWithDynamicText.
            position = GetValueAsInt(ConversionAttributes.Position);
            ReplacePlaceholderWithDynamicText(alarmItem, tag, position);
        }

        /// <summary>
        /// Creates the tag.
        /// </summary>
        /// <returns>The tag.</returns>
        protected virtual string CreateTag()
        {
            return GetDataConnectionString(ConversionAttributes.DataConnection);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Replaces the placeholder with dynamic text.
        /// </summary>
        /// <param name="alarmItem">The alarm item.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="position">The position.</param>
        private void ReplacePlaceholderWithDynamicText(IAlarmItem alarmItem, string tag, int position)
        {
            // The position is substituted into the placeholder pattern, so each position number
            // yields its own placeholder string to search for.
            var placeholder = string.Format(CultureInfo.CurrentCulture, ConverterConstants.DynamicTextPlaceholder, position);
            // Ordinal search; the index of the first match becomes the insertion point handed to
            // CreateDynamicString.
            var index = alarmItem.DynamicString.Text.IndexOf(placeholder, StringComparison.Ordinal);
            if (index == -1)
            {
                ConverterManager.ImportLogger.LogWarning(Resources.Texts.TextsIde.PlaceholderNotFound);
                return;
            }

            // Replace removes every occurrence of the placeholder, but text before the first one
            // is untouched, so index still marks where it began.
            alarmItem.DynamicString.Text = alarmItem.DynamicString.Text.Replace(placeholder, string.Empty);
            CreateDynamicString(alarmItem, tag, index);
            // Must run after CreateDynamicString, so that Last() in the next method sees the item
            // the subclass just added.
            ConvertAlarmDynamicTextToMultiLanguageText(alarmItem);
        }

        /// <summary>
        /// Converts to multi language text.
        /// </summary>
        /// <param name="alarmItem">The control.</param>
        private void ConvertAlarmDynamicTextToMultiLanguageText(IAlarmItem alarmItem)
        {
            var designerName = ElementHelper.GetDesignerName(alarmItem);

            // With no dynamic items there is no text to register, so no resource item is created.
            if (alarmItem.DynamicString.DynamicItems.Count <= 0)
            {
                return;
            }

            // Only the last dynamic item's text is registered, not the whole dynamic string.
            var staticText = alarmItem.DynamicString.DynamicItems.Last().Text;
            var variableName = ElementHelper.GetVariableName(alarmItem);
            var resourceItem = MultiLanguageServiceCF.AddResourceItem(designerName, variableName, (string)Peldevio.ApplicationFramework.Common.Constants.PropertyNames.TextSettings, staticText);

            // Without language values there is nothing to write per language, so the freshly added
            // resource keeps only its initial text.
            if (resourceItem.LanguageValues == null)
            {
                return;
            }

            ConvertAlarmDynamicTextToMultiLanguageText(resourceItem, staticText);
        }

        /// <summary>
        /// Converts to multi language text.
        /// </summary>
        /// <param name="resourceItem">The designer resource item.</param>
        /// <param name="text">The text.</param>
        private void ConvertAlarmDynamicTextToMultiLanguageText(IDesignerResourceItem resourceItem, string text)
        {
            // For each language key in the library, the resource value is set to the text when it
            // is missing or empty, or else the text is appended; for example, an existing "Temp "
            // plus text "high" becomes "Temp high".
            for (var i = 0; i < ConverterManager.ConverterRepository.MultiLanguageTextLibrary.Keys.Count; i++)
            {
                var dict = ConverterManager.ConverterRepository.MultiLanguageTextLibrary.ElementAt(i);
                var key = dict.Key;
                object value;
                // The result of TryGetValue is ignored: a missing key leaves value null, and a
                // non-string value also becomes null below, so both cases are treated as empty.
                resourceItem.LanguageValues.TryGetValue(key, out value);
                var tempValue = value as string;
                if (string.IsNullOrEmpty(tempValue))
                {
                    resourceItem.SetValue(key, text);
                }
                else
                {
                    resourceItem.SetValue(key, tempValue + text);
                }
            }
        }
        #endregion
    }
}
