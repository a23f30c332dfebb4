using System.Threading.Tasks;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A command whose work runs asynchronously; <see cref="ExecuteAsync"/> returns the running task.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter);
    }
}
