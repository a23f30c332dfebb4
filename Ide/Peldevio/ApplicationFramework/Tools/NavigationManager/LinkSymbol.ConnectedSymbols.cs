using System.Linq;
using Syncfusion.Windows.Forms.Diagram;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    public partial class LinkSymbol
    {
        /// <summary>
        /// The screen symbol the link's tail port is connected to (where the navigation starts).
        /// </summary>
        protected virtual IScreenSymbol SourceSymbol => SymbolConnectedTo(TailPort);

        /// <summary>
        /// The screen symbol the link's head port is connected to (the screen navigated to).
        /// </summary>
        protected virtual IScreenSymbol TargetSymbol => SymbolConnectedTo(HeadPort);

        private IScreenSymbol SymbolConnectedTo(LinkPort linkPort)
        {
            return Connections.Where(connection => connection.SourcePort == linkPort)
                              .Select(connection => connection.TargetPort.Container as IScreenSymbol)
                              .FirstOrDefault(symbol => symbol != null);
        }
    }
}
