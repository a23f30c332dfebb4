using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.ViewModels
{
    public partial class SystemUserInterfacePropertyPageViewModel
    {
        /// <summary>
        /// The quick-pick colours offered beside "more colours". No code lists them, so they are
        /// the plain basic colours, frozen as the page's brushes are.
        /// </summary>
        private static ObservableCollection<Brush> CreateColorPalette()
        {
            var colors = new[] { Colors.Black, Colors.White, Colors.Gray, Colors.Red, Colors.Orange, Colors.Yellow, Colors.Green, Colors.Blue, Colors.Purple };
            var palette = new ObservableCollection<Brush>();
            foreach (var color in colors)
                palette.Add(Freeze(new SolidColorBrush(color)));
            return palette;
        }
    }
}
