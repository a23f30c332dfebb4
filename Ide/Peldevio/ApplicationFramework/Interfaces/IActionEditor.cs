/*
 * Disposable editor for one action, exposing its UI control and height.
 */
using System;
using Core.Api.Actions.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IActionEditor : IDisposable
    {
        string ActionName { get; set; }
        IAction Action { get; set; }
        object Control { get; }
        int Height { get; }
    }
}
