/*
 * A disposable service that shows properties for a data source container, with a timeout
 * defaulting to zero milliseconds.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDriverPropertiesService : IDisposable
    {
        #region Methods
        void Show(object dataSourceContainerObject, int timeoutInMilliseconds = 0);

        #endregion
    }
}
