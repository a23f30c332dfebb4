/*
 * Exposes the list of designer editors held by the implementer.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDesignerEditors
    {
        IList<IDesignerEditor> Editors { get; }
    }
}
