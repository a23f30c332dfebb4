/*
 * Navigation entry data: script info typed as object, pressed state, image and image name, screen
 * name and text, all settable.
 */
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface INavigationInfo
    {
        object ScriptInfo { get; set; }
        bool IsItemPressed { get; set; }
        ImageSource Image { get; set; }
        string ImageName { get; set; }
        string ScreenName { get; set; }
        string Text { get; set; }
    }
}
