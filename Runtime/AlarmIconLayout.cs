/*
 * Computes the point at which to draw an icon so that it sits at one of seven anchor positions
 * inside a window's rectangle. GetIconPosition looks the requested position up in a static table
 * mapping each enum value to a function of window location, window size and icon size, and calls
 * it. The X coordinate is aligned left, centred or aligned right, and the Y coordinate is aligned
 * top, centred or aligned bottom, through the three shared helpers at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Peldevio.ApplicationFramework.Interfaces;

internal class AlarmIconLayout
{
    /// <summary>
    /// Only these seven values are mapped, so any other AlarmIconPosition value falls through to
    /// the default in GetIconPosition.
    /// </summary>
    private static readonly Dictionary<AlarmIconPosition, Func<Point, Size, Size, Point>> PositionStrategies = new()
    {
        {AlarmIconPosition.TopLeft, TopLeft},
        {AlarmIconPosition.TopMiddle, TopMiddle},
        {AlarmIconPosition.TopRight, TopRight},
        {AlarmIconPosition.MiddleCenter, MiddleCenter},
        {AlarmIconPosition.BottomLeft, BottomLeft},
        {AlarmIconPosition.BottomMiddle, BottomMiddle},
        {AlarmIconPosition.BottomRight, BottomRight},
    };

    public static Point GetIconPosition(AlarmIconPosition position, Point windowLocation, Size windowSize,
        Size iconSize)
    {
        if (PositionStrategies.TryGetValue(position, out var strategy))
        {
            return strategy.Invoke(windowLocation, windowSize, iconSize);
        }

        // Unmapped positions yield the coordinate origin, not the window's location.
        return new Point(0, 0);
    }

    /// <summary>
    /// Both sizes are ignored here, because the icon's top-left corner simply coincides with the
    /// window's.
    /// </summary>
    private static Point TopLeft(Point windowLocation, Size windowSize, Size iconSize)
    {
        var iconLocation = new Point();
        iconLocation.Y = windowLocation.Y;
        iconLocation.X = windowLocation.X;
        return iconLocation;
    }

    private static Point TopMiddle(Point windowLocation, Size windowSize, Size iconSize)
    {
        var iconLocation = new Point();
        iconLocation.Y = windowLocation.Y;
        iconLocation.X = MiddleOf(windowLocation.X, windowSize.Width, iconSize.Width);
        return iconLocation;
    }

    private static Point TopRight(Point windowLocation, Size windowSize, Size iconSize)
    {
        var iconLocation = new Point();
        iconLocation.Y = windowLocation.Y;
        iconLocation.X = FarRight(windowLocation.X, windowSize.Width, iconSize.Width);
        return iconLocation;
    }

    private static Point MiddleCenter(Point windowLocation, Size windowSize, Size iconSize)
    {
        var iconLocation = new Point();
        iconLocation.X = MiddleOf(windowLocation.X, windowSize.Width, iconSize.Width);
        iconLocation.Y = MiddleOf(windowLocation.Y, windowSize.Height, iconSize.Height);
        return iconLocation;
    }

    private static Point BottomLeft(Point windowLocation, Size windowSize, Size iconSize)
    {
        var iconLocation = new Point();
        iconLocation.X = windowLocation.X;
        iconLocation.Y = Bottom(windowLocation.Y, windowSize.Height, iconSize.Height);
        return iconLocation;
    }

    private static Point BottomMiddle(Point windowLocation, Size windowSize, Size iconSize)
    {
        var iconLocation = new Point();
        iconLocation.X = MiddleOf(windowLocation.X, windowSize.Width, iconSize.Width);
        iconLocation.Y = Bottom(windowLocation.Y, windowSize.Height, iconSize.Height);
        return iconLocation;
    }

    private static Point BottomRight(Point windowLocation, Size windowSize, Size iconSize)
    {
        var iconLocation = new Point();
        iconLocation.X = FarRight(windowLocation.X, windowSize.Width, iconSize.Width);
        iconLocation.Y = Bottom(windowLocation.Y, windowSize.Height, iconSize.Height);
        return iconLocation;
    }

    /// <summary>
    /// Right-aligns the icon: with the window at X=100, a width of 300 and an icon width of 32, the
    /// result is 368, so the icon's right edge lands on 400, the window's right edge.
    /// </summary>
    private static int FarRight(int windowLeft, int windowWidth, int iconWidth)
    {
        return windowLeft + windowWidth - iconWidth;
    }

    private static int MiddleOf(int windowLeft, int windowWidth, int iconWidth)
    {
        // Integer division truncates, so with the window at 100, a width of 300 and an icon width
        // of 31 the result is 100 + 134 = 234. An icon wider than the window gives a negative
        // offset: a width of 20 and an icon width of 31 gives 100 + (-5) = 95.
        return windowLeft + (windowWidth - iconWidth) / 2;
    }

    /// <summary>
    /// Same arithmetic as FarRight on the vertical axis, putting the icon's bottom edge on the
    /// window's bottom edge.
    /// </summary>
    private static int Bottom(int windowTop, int windowHeight, int iconHeight)
    {
        return windowTop + windowHeight - iconHeight;
    }
}
