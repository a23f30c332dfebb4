using System;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    /// <summary>
    /// Maps an old 2.x ProgID to the current driver's ProgID through the controller service.
    /// </summary>
    public class ProgIdConverter
    {
        private readonly ILazy<IControllerManagerServiceCF> controllerService;

        /// <summary>
        /// uses the service container and the controller service to get a new ProgId based on the current OPC driver version
        /// </summary>
        public ProgIdConverter()
            : this(ServiceContainerCF.GetServiceLazy<IControllerManagerServiceCF>())
        {
        }

        /// <summary>
        /// receives a necessary controller service to run
        /// </summary>
        /// <param name="controllerService">Gets the service from where the Gen2-Gen3 ProgId Mapping is taken from.</param>
        public ProgIdConverter(ILazy<IControllerManagerServiceCF> controllerService)
        {
            this.controllerService = controllerService;
        }

        /// <summary>
        /// Gets the current opc driver ProgId
        /// </summary>
        /// <param name="oldProgId"> is the old 2xProgID</param>
        /// <returns>the current opc driver version of the ProgId</returns>
        public string GetProgId(string oldProgId)
        {
            var progId = controllerService.Value.GetProgIdFromCorresponding2xProgId(oldProgId);

            // Unknown ProgIDs pass through unchanged. An empty or null mapping keeps oldProgId.
            return !progId.IsNullOrEmpty() ? progId : oldProgId;
        }
    }
}
