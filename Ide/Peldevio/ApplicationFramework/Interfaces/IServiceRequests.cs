using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// IServiceRequests interface defines the methods for reporting the status of service requests 
    /// to the user.
    /// </summary>
    public interface IServiceRequests
    {
        /// <summary>
        /// Called from service providers when the specified service request has succeeded.
        /// </summary>
        void ServiceSucceeded(Type serviceType);

        /// <summary>
        /// Called from service providers when the specified service request has failed. The
        /// ErrorMessages property can used to examine additional information about the failure.
        /// </summary>
        void ServiceFailed(Type serviceType);

        /// <summary>
        /// Called from service providers when the specified service request has been added to
        /// the service cache.
        /// </summary>
        void ServiceAdded(Type serviceType);

        /// <summary>
        /// Called to show the User Interface for this instance.
        /// </summary>
        void Show();
    }
}
