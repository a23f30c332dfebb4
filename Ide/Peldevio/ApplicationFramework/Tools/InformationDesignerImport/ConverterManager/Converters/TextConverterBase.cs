namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System.Windows;

    using Peldevio.ApplicationFramework.Common.Dynamics;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Base class for converters of text controls.
    /// </summary>
    public class TextConverterBase : OffsetGainConverter
    {
        /// <summary>
        /// Additional properties which are not part of the property mapping,
        /// or can not be readed from the <see cref="IPropertyMapper"/> have to set in this method.
        /// </summary>
        /// <param name="control">
        /// The CFC control to set the properties at.
        /// </param>
        protected override void SetAdditionalProperties(UIElement control)
        {
            // The text is set before the base call, so the offset and gain handling in the base
            // sees the text already in place.
            this.SetText(control, "TextConnection/TextSource");

            base.SetAdditionalProperties(control);
        }

        /// <summary>
        /// Gets the size of the control.
        /// </summary>
        /// <param name="control">
        /// Control to convert.
        /// </param>
        /// <returns>
        /// Size of the control in a Point.
        /// </returns>
        protected override Point GetSize(UIElement control)
        {
            var preferredSize = this.SetFont(control);

            if (this.GetValue("VertFont/FVAlignment", false) == "Top")
            {
                // Top-aligned text gets 1 extra pixel of width only when the width is 5 or less,
                // and always 3 extra pixels of height. A width of 5 becomes 6, a width of 20 stays
                // 20.
                preferredSize.Width = preferredSize.Width + (preferredSize.Width <= 5 ? 1 : 0);
                preferredSize.Height += 3;
            }

            return new Point(preferredSize.Width, preferredSize.Height);
        }

        /// <summary>
        /// Adds the string interval.
        /// </summary>
        /// <param name="xmlAddressTag">The XML address tag.</param>
        /// <param name="intervalValue">The interval value.</param>
        /// <param name="stringIntervalList">The string interval list.</param>
        protected void AddStringIntervall(string xmlAddressTag, int intervalValue, StringIntervalList stringIntervalList)
        {
            // By default an interval whose text is empty is not added.
            this.AddStringIntervall(xmlAddressTag, intervalValue, stringIntervalList, false);
        }

        /// <summary>
        /// Adds the string interval.
        /// </summary>
        /// <param name="xmlAddressTag">The XML address tag.</param>
        /// <param name="intervalValue">The interval value.</param>
        /// <param name="stringIntervalList">The string interval list.</param>
        /// <param name="addEmptyStrings">if set to <c>true</c> [add empty strings].</param>
        protected void AddStringIntervall(string xmlAddressTag, int intervalValue, StringIntervalList stringIntervalList, bool addEmptyStrings)
        {
            var intervalText = this.GetDefaultStringFromMultiLanguage(xmlAddressTag);

            // An empty or missing text is skipped unless addEmptyStrings is set; then an interval
            // with an empty or null value is added.
            if (!string.IsNullOrEmpty(intervalText) || addEmptyStrings)
            {
                // Start and End are the same, so the interval matches exactly one value.
                var interval = new StringInterval
                {
                    Start = intervalValue,
                    End = intervalValue,
                    Value = intervalText
                };

                stringIntervalList.Add(interval);
            }
        }
    }
}
