/*
 * Declares the service that ties designer events to script handler methods and opens the script
 * editor, optionally at a given line.
 */
using System.Collections;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IScriptEditorService
    {
        #region Methods

        void AddEventHandler(EventDescriptor eventDescriptor, string methodName);

        void RemoveUnusedEventHookups(IScriptOwner scriptOwner);

        /// <summary>
        /// Returns an untyped ICollection, so callers cast its items themselves.
        /// </summary>
        ICollection GetCompatibleMethods(EventDescriptor eventDescriptor);

        void Show(int lineNumber);

        #endregion

        #region Properties

        IScriptEventService ScriptEventService { get; }

        IScriptEditor ScriptEditor { get; }

        #endregion

        void ShowEditor();
        void ShowEditor(int line);
    }
}
