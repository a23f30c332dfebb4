/*
 * Adapter that raises SelectionChanged when its selection changes.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISelectorAdapter
    {
        event EventHandler SelectionChanged;
    }
}
