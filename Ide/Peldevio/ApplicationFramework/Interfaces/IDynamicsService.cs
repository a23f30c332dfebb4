/*
 * Begins dynamics with an adorner of the requested IDynamicsAdorner type and ends it.
 */
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDynamicsService
    {
        T BeginDynamics<T>() where T : class, IDynamicsAdorner;
        void EndDynamics();
    }
}
