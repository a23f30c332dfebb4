/*
 * Converts a multiple-choice element into a ComboBox whose choice texts come from up to eight
 * numbered slots. CreateControl supplies the control, SetAdditionalProperties binds its Index
 * data-exchange property, and SetText first gives the ComboBox's interval mapper one interval per
 * slot, then sets up multi-language resources for each slot that has a text number.
 */
using System;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Controls.WindowsControls;
using ComboBox = Peldevio.ApplicationFramework.Controls.Controls.ComboBox;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Element converter for the "GrMultipleChoice" element type.
    /// </summary>
    [ElementConverterAttribute(XmlElementType.MultipleChoice)]
    public class MultipleChoiceConverter : TextConverterBase
    {
        /// <summary>
        /// Number of choice slots; both loops in SetText run indexes 0 to 7.
        /// </summary>
        private const int MaxSelectionCount = 8;

        /// <summary>
        /// Creates a control from the Informaiton importer.
        /// </summary>
        /// <returns>Returns the control as a UIElement.</returns>
        protected override UIElement CreateControl()
        {
            return new ComboBox();
        }

        /// <summary>
        /// Sets additional properties.
        /// </summary>
        /// <param name="control">Control where the additional propertes are set.</param>
        protected override void SetAdditionalProperties(UIElement control)
        {
            base.SetAdditionalProperties(control);

            SetDataItemBinding(DataExchangePropertyNames.Index, this.ConvertedControl);
        }

        protected override void SetText(UIElement control, string identifier)
        {
            // Casts ConvertedControl rather than the control parameter, so ConvertedControl must
            // already be the ComboBox from CreateControl or the cast throws.
            var comboBox = (ComboBox)this.ConvertedControl;
            var intervallList = new StringIntervalList();
            int index;

            for (index = 0; index < MaxSelectionCount; index++)
            {
                AddStringIntervall(string.Format("{0}.{1}", DataExchangePropertyNames.DescTextLine, index), index, intervallList, true);
            }

            // The whole interval list is assigned after all eight intervals are added.
            comboBox.IntervalMapper.Intervals = intervallList;

            for (index = 0; index < MaxSelectionCount; index++)
            {
                // A slot whose text number is missing or empty is skipped, so it gets no
                // multi-language resources.
                string t = GetValue(string.Format("{0}.{1}", XmlPropertyNames.DescTextNumber, index), true, null);
                if (!string.IsNullOrEmpty(t))
                    SetupMultiLanguageResourcesFromTextNumber(t, string.Format("{0}{1}", DataExchangePropertyNames.DescTextLine, index), this.ConvertedControl);
            }

        }
    }

}
