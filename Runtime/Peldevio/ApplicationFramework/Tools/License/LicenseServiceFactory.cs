/*
 * Singleton that obtains an ILicenseService from the platform factory service held in
 * ServiceContainerCF.
 */
using Peldevio.ApplicationFramework.Interfaces.License;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using System;

namespace Peldevio.ApplicationFramework.Tools.License
{
    public class LicenseServiceFactory
    {
        private static LicenseServiceFactory _instance;

        private LicenseServiceFactory()
        {
        }

        public static LicenseServiceFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LicenseServiceFactory();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Each call asks the platform factory again and keeps no cached result. A null result is
        /// turned into a NullReferenceException. LicenseToolCF calls this during service
        /// registration.
        /// </summary>
        public ILicenseService Create()
        {
            var instance = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<ILicenseService>();
            if (instance == null)
            {
                throw new NullReferenceException("Unable to create ILicenceService");
            }
            return instance;
        }
    }
}
