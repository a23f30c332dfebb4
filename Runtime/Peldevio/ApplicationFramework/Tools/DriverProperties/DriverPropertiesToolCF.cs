using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Tools.DriverProperties
{
    /// <summary>
    /// Load and save the properties of the driver node.
    /// </summary>
    [PeldevioTool]
    public class DriverPropertiesToolCF : ToolBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverPropertiesToolCF"/> class.
        /// </summary>
        public DriverPropertiesToolCF()
        {
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// Inits this instance.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            this.Name = "DDPROPERTIESSERVICEMANAGER_TOOLNAME";
        }

        /// <summary>
        /// register services
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterService(new DriverPropertiesServiceCF() as IDriverPropertiesServiceCF);
        }

        #endregion
    }
}
