using System;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    /// <summary>
    /// Converter that converts an old 2.x controller name to a new vNext controller name
    /// </summary>
    public class VNextProgIdConverter
    {
        #region Fields

        /// <summary>
        /// The service is resolved on first conversion, not at construction.
        /// </summary>
        private readonly ILazy<IControllerManagerServiceCF> controllerService;
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor. All dependencies will be obtained from the vNext service container.
        /// </summary>
        public VNextProgIdConverter() : this(ServiceContainerCF.GetServiceLazy<IControllerManagerServiceCF>())
        {
        }

        /// <summary>
        /// Constructor that can be used for unit tests.
        /// </summary>
        /// <param name="controllerService">The controller manager service</param>
        public VNextProgIdConverter(ILazy<IControllerManagerServiceCF> controllerService)
        {
            this.controllerService = controllerService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Converts an old 2.x controller name to a new vNext controller name. Returns the old name when it cannot be converted.
        /// </summary>
        /// <param name="oldProgId">The old controller name</param>
        /// <returns>The vNext name for a controller</returns>
        public string GetVNextProgId(string oldProgId)
        {
            // The service is queried with the name exactly as given; this class does no
            // normalising.
            string progId = this.controllerService.Value.GetProgIdFromCorresponding2xProgId(oldProgId);

            // A null or empty result falls back to the old name, so callers always get a usable
            // identifier. For example, an unmapped name comes back unchanged.
            return !progId.IsNullOrEmpty() ? progId : oldProgId;
        }

        #endregion
    }
}
