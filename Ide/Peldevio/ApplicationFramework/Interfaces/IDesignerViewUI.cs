/*
 * A designer view that initializes a new designer, reports whether settings are supported and
 * shows them, holds a bitmap, and is activated, deactivated or closed.
 */
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDesignerViewUI
    {
        bool InitNewDesigner();
        bool SupportsSettings { get; }
        bool ShowSettings();
        BitmapSource DesignerBitmap { get; set; }
        void Activate();
        void Deactivate();
        void Close();
    }
}
