/*
 * Contract for a diagram link symbol that joins a source screen symbol to a target screen symbol.
 * It can connect, disconnect and change its shape.
 */
namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
   public interface ILinkSymbol : ISymbol
   {
      IScreenSymbol SourceSymbol { get; }

      IScreenSymbol TargetSymbol { get; }

      void Connect(IScreenSymbol sourceSymbol, IScreenSymbol targetSymbol);

      void Disconnect();

      void ChangeLinkShape(Syncfusion.Windows.Forms.Diagram.Link.Shapes shapeType);
   }
}
