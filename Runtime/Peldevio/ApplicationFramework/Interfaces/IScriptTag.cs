/*
 * A script tag whose VariantValue value can be read and written.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScriptTag
    {
        [EditorBrowsable(EditorBrowsableState.Always)]
        VariantValue Value { get; set; }
    }
}
