/*
 * Extends IUndoService with property undo units keyed by property name, optionally with a
 * description, dependent property names or a specific FrameworkElement.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScreenUndoService : IUndoService
    {
        void CreatePropertyUndoUnit(string propertyName);
        void CreatePropertyUndoUnit(string propertyName, string description);
        void CreatePropertyUndoUnit(string propertyName, IList<string> dependentProperties, string description);
        void CreatePropertyUndoUnit(System.Windows.FrameworkElement element, string propertyName, string description);
    }
}
