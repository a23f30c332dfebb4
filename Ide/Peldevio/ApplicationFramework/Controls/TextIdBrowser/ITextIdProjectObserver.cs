using System;

namespace Peldevio.ApplicationFramework.Controls.TextIdBrowser
{
    /// <summary>
    /// Keeps a grid column's editor in step with the project's text ID setting until disposed.
    /// </summary>
    public interface ITextIdProjectObserver : IDisposable
    {
    }
}
