/*
 * Builds a TrendViewer from a GrTrend element. CreateControl names the viewer from the cleaned
 * element name. SetAdditionalProperties then fills in the style, value scale, time scale, font, up
 * to eight curves and grid appearance, and logs when cleaning changed the name. SetValueScale must
 * run before the tick counts, because SetAxisTickCount divides the scale span read back from the
 * viewer; the base implementation is called last.
 */
using Peldevio.ApplicationFramework.Controls.Trend;
using Peldevio.ApplicationFramework.Resources;
using System;
using System.Windows;
using PeldevioResources = Peldevio.ApplicationFramework.Resources;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using TrendViewer = Peldevio.ApplicationFramework.Controls.Trend.TrendViewer;
    [ElementConverter(@"GrTrend")]
    public class TrendConverter : StyledControlConverter
    {
        private const int ValueScaleTickCountMax = 6;
        private const string CurveNameFormatString = @"Curve{0}";

        protected override UIElement CreateControl()
        {
            var name = GetValue(ElementNames.Name);
            if (string.IsNullOrEmpty(name))
            {
                // With no name, the viewer is created with its default constructor.
                return new TrendViewer();
            }
            return new TrendViewer(NameCreationHelper.ConvertAndRemoveIllegalCharactersInName(name));
        }

        /// <summary>
        /// Null when ConvertedControl is not a TrendViewer.
        /// </summary>
        private TrendViewer TrendViewer => ConvertedControl as TrendViewer;

        protected override void SetAdditionalProperties(UIElement control)
        {
            // These tag fields are set before base.SetAdditionalProperties, which is only called
            // at the end of this method.
            m_FontColorTag = PeldevioResources.ElementNames.FontColor;
            m_BackgroundStartGradientColorTag = PeldevioResources.ElementNames.BackgroundStartColor;
            m_BackgroundEndGradientColorTag = PeldevioResources.ElementNames.BackgroundEndColor;
            m_GradientModeTag = PeldevioResources.ElementNames.CircleType;
            // Viewers narrower than 150 units get the style with the scrollbar disabled.
            TrendViewer.StyleName = TrendViewer.Width < 150 ? ApplicationFramework.Resources.Styles.StyleNames.StyledItemsControlWithScrollbarDisabled : ApplicationFramework.Resources.Styles.StyleNames.StyledItemsControlWithScrollbar;

            var oldName = GetValue(PeldevioResources.ElementNames.Name); // brauchen diese Informationen am Ende der Konvertierungsmethode

            SetValueScale();
            SetTimeSpan();
            SetFont(control);
            SetCurves();
            SetAppearance();
            SetClickThroughProperties(control);
            // oldName is the raw element name and TrendViewer.Name is the cleaned name from
            // CreateControl, so any difference means cleaning altered the name, and that is
            // logged.
            if (string.CompareOrdinal(oldName, TrendViewer.Name) != 0)
            {
                ConverterManager.ImportLogger.LogInformation(string.Format(Texts.TextsIde.RenamingProgressDescription, oldName, TrendViewer.Name));
            }

            base.SetAdditionalProperties(control);
        }

        private void SetTimeSpan()
        {
            TrendViewer.TimeRange = GetValueAsTimeSpan(PeldevioResources.ElementNames.AbscissaTimeRange);
            var tickDistance = GetValueAsTimeSpan(PeldevioResources.ElementNames.TickMarkIntervalAbsciss).Ticks;
            // The count is the number of whole intervals in the range plus one. A 60 second range
            // with 10 second ticks gives 6 + 1 = 7, and a zero interval gives 1.
            TrendViewer.TimeScaleMajorTickCount = (tickDistance == 0 ? 0 : (int)(TrendViewer.TimeRange.Ticks / tickDistance)) + 1;
        }

        private void SetValueScale()
        {
            TrendViewer.ValueScaleMinimum = GetValueAsDouble(PeldevioResources.ElementNames.AbscissaLowerLimit);
            TrendViewer.ValueScaleMaximum = GetValueAsDouble(ElementNames.AbscissaUpperLimit);
            SetDataItemBinding(ElementNames.AbscissaLowerLimitTagName, ElementNames.AbscissaLowerLimit, TrendViewer);
            SetDataItemBinding(PeldevioResources.ElementNames.AbscissaUpperLimitTagName, PeldevioResources.ElementNames.AbscissaUpperLimit, TrendViewer);
            // The bounds passed are 4 to 24 for the major count and 0 to ValueScaleTickCountMax -
            // 1, that is 0 to 5, for the minor count.
            TrendViewer.ValueScaleMajorTickCount = SetAxisTickCount(ElementNames.ClassIntervalOrdinate, 4, 25 - 1, Texts.TextsIde.Property_MajorTickCount);
            TrendViewer.ValueScaleMinorTickCount = SetAxisTickCount(ElementNames.TickMarkIntervalOrdinate, 0, ValueScaleTickCountMax - 1, Texts.TextsIde.Property_MinorTickCount);
        }

        private int SetAxisTickCount(string xmlTag, int minValue, int maxValue, string propertyName)
        {
            var interval = GetValueAsDouble(xmlTag);
            // The count is the number of whole intervals across the value span plus one. Minimum
            // 0, maximum 100 and interval 20 give floor(5) + 1 = 6; a zero interval yields 0 and
            // skips the division.
            var tickCount = (interval == 0.0) ? 0 : (int)Math.Floor((TrendViewer.ValueScaleMaximum - TrendViewer.ValueScaleMinimum) / interval) + 1;
            var tickCountWithinBounds = IntExtensions.Between(tickCount, minValue, maxValue);
            // Whenever Between returns something other than the computed count, the reset is
            // logged with the property name and the viewer name.
            if (tickCountWithinBounds != tickCount)
            {
                ConverterManager.ImportLogger.LogInformation(string.Format(Texts.TextsIde.TrendViewerValueScaleReset, propertyName, TrendViewer.Name));
            }
            return tickCountWithinBounds;
        }

        private void SetCurves()
        {
            // Curve slots 0 through 7 are read. A slot whose data source string is empty gets no
            // curve and no offset, gain, visibility or mask settings.
            for (int curveIndex = 0; curveIndex < 8; curveIndex++)
            {
                var dataSourceString = GetCurveDataSourceString(curveIndex);
                if (string.IsNullOrEmpty(dataSourceString))
                {
                    continue;
                }
                Interfaces.ICurve curveViewModel = new Curve
                {
                    DisplayName = string.Format(@"Curve {0}", curveIndex),
                    Color = GetColor(string.Format(@"{0}Color", curveIndex)),
                    DataSourceName = dataSourceString
                };
                ((Interfaces.ITrendViewer)TrendViewer).AddCurve(curveViewModel);
                SetOffsetAndGainOnTag(dataSourceString, string.Format(@"{0}{1}", ElementNames.Offset, curveIndex + 1), string.Format(@"{0}{1}", ElementNames.Gain, curveIndex + 1), string.Format(@"Curve{0}Visible", curveIndex), string.Format(@"Curve{0}Mask", curveIndex));
            }
        }

        private string GetCurveDataSourceString(int index)
        {
            // Each element key for a curve is the base element name with the slot index appended,
            // so slot 2 reads the display tag name followed by "2".
            var tagName = GetValue(string.Format(@"{0}{1}", ElementNames.DisplayTagName, index));
            var timeFormat = GetValue(string.Format(@"{0}{1}", ElementNames.DataItemCurveTimeFormat, index));
            var gainOffsetTuple = Converters.Helpers.GainOffsetHelper.GetStaticOffsetAndGain(GetValue(string.Format(@"{0}{1}", ElementNames.Offset, index)), GetValue(string.Format(@"{0}{1}", ElementNames.Gain, index)));
            var offset = gainOffsetTuple.Item1;
            var gain = gainOffsetTuple.Item2;
            // The offset and gain parsed from this slot's elements go into the data connection
            // string together with the tag name and time format.
            return ConversionHelper.GetDataConnectionString(tagName, timeFormat, offset, gain);
        }

        private void SetAppearance()
        {
            // The grid color is applied to the scale color as a solid brush, and grid visibility
            // comes from the Grid element.
            TrendViewer.ScaleColor = new System.Windows.Media.SolidColorBrush(GetColorFX(ElementNames.GridColor));
            TrendViewer.GridVisible = GetValueAsVisibility(ElementNames.Grid);
        }
    }
}
