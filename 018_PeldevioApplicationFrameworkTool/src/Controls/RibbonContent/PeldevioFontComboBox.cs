using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Font;

namespace Peldevio.ApplicationFramework.Controls.RibbonContent
{
    /// <summary>
    /// A drop-down of the system's font families (the mini toolbar's font choice); its items are
    /// FontFamilyListItems.
    /// </summary>
    public class PeldevioFontComboBox : ComboBox
    {
        /// <summary>
        /// Fills the list with the system's font families, by name.
        /// </summary>
        public void Init()
        {
            Items.Clear();
            foreach (var fontFamily in Fonts.SystemFontFamilies.OrderBy(f => f.Source))
            {
                Items.Add(new FontFamilyListItem(fontFamily));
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
