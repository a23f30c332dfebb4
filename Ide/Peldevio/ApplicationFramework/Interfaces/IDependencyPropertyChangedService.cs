/*
 * Registers dependency objects and raises one PropertyChanged event carrying dependency property
 * change arguments.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDependencyPropertyChangedService
    {
        void RegisterObject(DependencyObject dependencyObject);
        event DependencyPropertyChangedEventHandler PropertyChanged;        
    }
}
