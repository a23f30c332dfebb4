/*
 * Describes a disposable, named pane that holds one WPF element.
 */
using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IPane : IDisposable
    {
        string Name { get; }

        FrameworkElement Control { get; }
    }
}
