/*
 * Contract for a disposable source of script text that announces when that text changes.
 */
using System;

namespace Core.Component.Engine.Design
{
    public interface IScriptSource : IDisposable
    {
        string ScriptText { get; }

        event EventHandler TextChanged;
    }
}
