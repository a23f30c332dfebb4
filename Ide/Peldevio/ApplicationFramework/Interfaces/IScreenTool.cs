/*
 * A screen editing tool exposes the cursor it shows and the elements it works on.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScreenTool
    {
        Cursor Cursor { get; }
        IList<FrameworkElement> Elements { get; }
    }
}
