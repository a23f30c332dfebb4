/*
 * Base contract for navigation diagram symbols: a name plus selected, movable and visible flags.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
   public interface ISymbol
   {
      String Name { get; set; }
      Boolean Selected { get; set; }
      Boolean Moveable { get; set; }
      Boolean Visible { get; set; }
   }
}
