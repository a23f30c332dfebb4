using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.RenderableControl
{
    /// <summary>
    /// Tool for the RenderableControlService singleton
    /// </summary>
    public class RenderableControlToolCF : ToolBase
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RenderableControlToolCF"/> class.
        /// </summary>
        public RenderableControlToolCF()
        {
            Name = "RenderableControlToolCF";
            renderableControlService = new RenderableControlServiceCF();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Register services supported by the tool
        /// </summary>
        protected override void RegisterServices()
        {
            RegisterService(renderableControlService);
            base.RegisterServices();
        }

        /// <summary>
        /// Called by framework when the tool is initialized.
        /// </summary>
        protected override void Run()
        {
            renderableControlService.Load();
            base.Run();
        }
        #endregion

        #region Class Data
        private readonly IRenderableControlService renderableControlService;
        #endregion
    }
}
