/*
 * Gives the source object behind a script object; EditorBrowsable keeps it visible in editors.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScriptObject
    {
        [EditorBrowsable(EditorBrowsableState.Always)]
        object Source { get; }
    }
}
