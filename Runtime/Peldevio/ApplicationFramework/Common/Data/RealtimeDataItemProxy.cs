/*
 * Data item proxy flagged as real time that reacts to both value changes and quality changes of
 * its item. Both events go through HandleChangedValue. It prefers the current value of a global
 * data item over the value carried by the event and passes it on as a one-element array.
 */
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Data
{
    public class RealtimeDataItemProxy : DataItemProxy
    {
        public override bool IsRealTimeProxy
        {
            get { return true; }
        }

        protected override void OnSourceValueChange(object sender, ValueChangedEventArgs e)
        {
            HandleChangedValue(e);
        }

        protected override void HookupEvents()
        {
            HookupEvents(false);

            IGlobalDataItem globalDataItem = DataItem as IGlobalDataItem;
            if (globalDataItem != null)
                globalDataItem.QualityChange += OnDataItemQualityChange;
        }

        protected override void UnhookEvents()
        {
            base.UnhookEvents();

            IGlobalDataItem globalDataItem = DataItem as IGlobalDataItem;
            if (globalDataItem != null)
                globalDataItem.QualityChange -= OnDataItemQualityChange;
        }

        private void OnDataItemQualityChange(object sender, ValueChangedEventArgs e)
        {
            HandleChangedValue(e);
        }

        private void HandleChangedValue(ValueChangedEventArgs e)
        {
            IGlobalDataItem globalDataItem = DataItem as IGlobalDataItem;

            // If the chosen value is not a VariantValue, the as cast yields null and a null
            // element is passed on.
            VariantValue value = (globalDataItem != null ? globalDataItem.Value : e.Value) as VariantValue;

            SetValuesAndQualityInternally(new VariantValue[] { value });
        }
    }
}
