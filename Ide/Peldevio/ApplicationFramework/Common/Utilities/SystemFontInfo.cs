using System.Collections.Generic;
using System.Collections.ObjectModel;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// The fonts and font sizes offered in font lists: the font families of the registered font
    /// service (loaded once, on first use) and the controls' default font sizes.
    /// </summary>
    public static class SystemFontInfo
    {
        public static List<IFontFamilyListItem> Fonts
        {
            get { return ServiceContainerCF.GetService<IFontService>().FontFamilyListItems; }
        }

        public static ObservableCollection<double> FontSizes
        {
            get { return new ObservableCollection<double>(AppearanceAdapter.DefaultFontSizes); }
        }
    }
}
