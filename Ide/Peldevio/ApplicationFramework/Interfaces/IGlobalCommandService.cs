/*
 * Extends the command service with CanExecute and Execute overloads that have no isHandled flag.
 * It adds property setting and getting, with or without an explicit target object and with an
 * optional undo description. SetPropertyWithUndoDependencies also takes dependent property names
 * and several target objects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Wraps managed code to get around static constructor problem when using IL injection for global commands.
    /// </summary>
    public interface IGlobalCommandService : ICommandService
    {
        IScreen ActiveScreen { get; }

        bool CanExecute(ICommand command);
        void Execute(ICommand command);

        bool CanExecute<T>(ICommand command, T parameter);
        void Execute<T>(ICommand command, T parameter);        

        /// <summary>
        /// The only member that returns a Task; every other Execute overload returns void.
        /// </summary>
        Task ExecuteAsync<T>(ICommand command, T parameter);

        void SetProperty(string propertyName, object value);

        void SetProperty(string propertyName, object value, string undoDescription);

        void SetProperty(string propertyName, object targetObject, object value, string undoDescription);

        void SetPropertyWithUndoDependencies<T>(string propertyName, IList<string> dependentProperties, IEnumerable<T> targetObjects, object value, string undoDescription);

        object GetProperty(string propertyName, object defaultValue);

        object GetProperty(object propertyObject, string propertyName, object defaultValue);

        bool HasProperty(string propertyName);

        bool HasProperty(object propertyObject, string propertyName);
    }
}
