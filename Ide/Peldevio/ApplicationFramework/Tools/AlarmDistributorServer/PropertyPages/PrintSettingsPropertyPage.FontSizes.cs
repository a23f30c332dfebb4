namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.PropertyPages
{
    using System;
    using System.Linq;
    using Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance;

    public partial class PrintSettingsPropertyPage
    {
        /// <summary>
        /// Offers the whole default font sizes (the page stores the size as a whole number) and
        /// selects the distributor's size, adding it when it is not one of them.
        /// </summary>
        private void FillFontSizeComboBox()
        {
            var sizes = AppearanceAdapter.DefaultFontSizes
                .Where(size => size == Math.Floor(size))
                .Select(size => (int)size)
                .ToList();
            if (!sizes.Contains(this.PrinterDistributor.FontSize))
            {
                sizes.Add(this.PrinterDistributor.FontSize);
                sizes.Sort();
            }

            m_FontSizeComboBox.ItemsSource = sizes;
            m_FontSizeComboBox.SelectedItem = this.PrinterDistributor.FontSize;
        }
    }
}
