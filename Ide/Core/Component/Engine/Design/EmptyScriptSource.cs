/*
 * Provides one shared script source whose text is always empty and which never reports changes.
 */
using System;

namespace Core.Component.Engine.Design
{
    public sealed class EmptyScriptSource : IScriptSource, IDisposable
    {
        public static EmptyScriptSource Instance { get; } = new EmptyScriptSource();

        public string ScriptText => string.Empty;

        public event EventHandler TextChanged
        {
            // Handlers are dropped, so nothing is ever raised.
            add { }
            remove { }
        }

        public void Dispose() { }
    }
}
