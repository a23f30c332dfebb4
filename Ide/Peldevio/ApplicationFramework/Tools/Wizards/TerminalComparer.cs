using System.Collections;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Wizards
{
    /// <summary>
    /// Sorts wizard terminals: priority, then PCs before panels, then taller screens first.
    /// </summary>
    public class TerminalComparer : IComparer
    {
        protected virtual int Compare(object x, object y)
        {
            var vX = x as ITerminal;
            // Non-terminal items compare as equal to everything, so their position after sorting
            // is not defined.
            if (vX == null)
                return 0;

            var vY = y as ITerminal;
            if (vY == null)
                return 0;

            // Lower SortingPriority always wins first; PC status and screen size only break ties.
            if (vX.SortingPriority < vY.SortingPriority)
                return -1;

            if (vX.SortingPriority > vY.SortingPriority)
                return 1;

            //Alle PC-Terminals kommen vor den normalen Terminals
            if (vX.IsPC && !vY.IsPC)
                return -1;
                
            if (!vX.IsPC && vY.IsPC)
                return 1;

            //Wenn beides normale Terminals sind, so wird mittels der Auflösung sortiert
            if (!vX.IsPC && !vY.IsPC)
            {
                return ResolutionCompare(vX, vY);
            }

            //Wenn beides PCs sind, so wird nach Bildschirmhöhe und Name sortiert
            if (vX.IsPC && vY.IsPC)
            {
                return PcCompare(vX, vY);
            }
            
            // Unreachable, since the four PC combinations above cover every case.
            return 0;
        }

        /// <summary>
        /// Vergleicht zwei PC-Terminals auf Basis der Bildschirmhöhe und des Namens
        /// </summary>
        /// <param name="x">Zu vergleichendes PC-Terminal</param>
        /// <param name="y">Zu vergleichendes PC-Terminal</param>
        private int PcCompare(ITerminal x, ITerminal y)
        {
            if (x.ScreenSize.Width == y.ScreenSize.Width && x.ScreenSize.Height == y.ScreenSize.Height)
                return string.Compare(y.Name, x.Name);
            else if (x.ScreenSize.Height < y.ScreenSize.Height)
                return 1;
            else if (x.ScreenSize.Height > y.ScreenSize.Height)
                return -1;  // Höhere Terminals werden in der Auswahl im oberen Teil angezeigt

            // Same height but different width compares equal, so width never orders PCs.
            return 0;
        }

        /// <summary>
        /// Vergleicht zwei Terminals mithilfe ihrer Bildschirmauflösung.
        /// </summary>
        /// <param name="x">Zu vergleichendes Terminal</param>
        /// <param name="y">Zu vergleichendes Terminal</param>
        private int ResolutionCompare(ITerminal x, ITerminal y)
        {
            // Keypanels werden nach den anderen Terminals angezeigt
            if (x.IsKeyPanel && !y.IsKeyPanel)
                return 1;
            else if (!x.IsKeyPanel && y.IsKeyPanel)
                return -1;

            // Das höhere Terminal wird im oberen Teil der Liste angezeigt
            if (x.ScreenSize.Height < y.ScreenSize.Height)
                return 1;
            else if (x.ScreenSize.Height > y.ScreenSize.Height)
                return -1;

            // With heights already equal, only matching widths reach the name tie-break; otherwise
            // 0 is returned.
            if (x.ScreenSize.Width == y.ScreenSize.Width && x.ScreenSize.Height == y.ScreenSize.Height)
                return string.Compare(y.Name, x.Name);  // Wenn die Bildschirmgrößen der Terminals gleich sind, dann wird es nach dem Namen sortiert

            return 0;
        }

        int IComparer.Compare(object x, object y)
        {
            return Compare(x, y);
        }
    }
}
