/*
 * Shared snap and grid settings: snap style, grid style, grid size as a Point, and a grid-style
 * change event.
 */
using System;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public interface ISnapServiceGlobal
    {
        SnapStyle SnapStyle { get; set; }
        GridStyle GridStyle {get;set;}
        Point GridSize { get; set; }
        event EventHandler GridStyleChanged;
    }
}
