/*
 * A build-time project check that never blocks. When the serial port reservation service reports
 * that all serial ports need reserving, it adds an informational entry to the error list. Both
 * services are held as lazy handles, so they are only resolved when Validate first reads Value.
 * The class is exported through MEF as an IProjectValidator.
 */
using System.ComponentModel.Composition;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    [Export(typeof(Core.Api.ProjectValidation.IProjectValidator))]
    internal class AllSerialPortsReservationValidator : ProjectValidatorBase
    {
        private readonly ILazy<ISerialPortReservationService> m_serialPortReservationService;
        private readonly ILazy<IErrorListService> m_errorListService;

        /// <summary>
        /// MEF uses this parameterless constructor. It takes lazy handles from the service
        /// container and passes them to the injectable constructor.
        /// </summary>
        public AllSerialPortsReservationValidator()
            :this(ServiceContainerCF.GetServiceLazy<ISerialPortReservationService>(), ServiceContainerCF.GetServiceLazy<IErrorListService>())// default constructor required for composition
        {

        }

        public AllSerialPortsReservationValidator(ILazy<ISerialPortReservationService> serialPortReservationService, ILazy<IErrorListService> errorListService)
        {
            Assert.IsNotNull(serialPortReservationService);
            m_serialPortReservationService = serialPortReservationService;
            Assert.IsNotNull(errorListService);
            m_errorListService = errorListService;
        }

        public override bool Validate()
        {
            if (m_serialPortReservationService.Value.RequiresAllSerialPortsReservation())
            {
                m_errorListService.Value.Add(ErrorListSeverity.Information, TextsIde.SystemRequirements_AvailableSerialPortsWillBeReserved);
            }

            // Returning true lets the build go on; the entry added above is informational only.
            return true;
        }
    }
}
