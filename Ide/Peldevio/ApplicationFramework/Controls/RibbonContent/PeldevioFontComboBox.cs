using System.Windows.Controls;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Font;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Controls.RibbonContent
{
    /// <summary>
    /// A drop-down of the system's font families (the mini toolbar's font choice); its items are
    /// FontFamilyListItems.
    /// </summary>
    public class PeldevioFontComboBox : ComboBox
    {
        /// <summary>
        /// Fills the list with the font families the font service offers (valid fonts, by name;
        /// the list the font manager tool loads once).
        /// </summary>
        public void Init()
        {
            Items.Clear();
            foreach (var fontFamilyListItem in SystemFontInfo.Fonts)
            {
                Items.Add(fontFamilyListItem);
            }
        }

        /// <summary>
        /// The chosen font family; null when none is chosen.
        /// </summary>
        public FontFamily SelectedFontFamily
        {
            get { return (SelectedItem as FontFamilyListItem)?.FontFamily; }
        }
    }
}
