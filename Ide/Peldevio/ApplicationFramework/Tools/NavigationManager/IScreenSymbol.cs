/*
 * Contract for a diagram symbol that stands for a screen. It offers a port for links, an image,
 * its attached links, a depth, a position and a size, and it connects and disconnects link ports.
 */
using System.Drawing;

using Syncfusion.Windows.Forms.Diagram;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
   public interface IScreenSymbol : ISymbol
   {
      Syncfusion.Windows.Forms.Diagram.Port Port { get; }

      Image Image { get; set; }

      ILinkSymbol[] Links { get; }
      int Depth { get; set; }
      void InvalidateImage();

      Syncfusion.Windows.Forms.Diagram.Connection Connect(LinkPort linkPort);

      void Disconnect(LinkPort linkPort);
      PointF Location { get; set; }
      float Width { get; }
      float Height { get; }
   }
}
