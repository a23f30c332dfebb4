/*
 * Creates the multi-language service, registers it under IMultiLanguageServiceCF, and forwards the
 * tool's Init and Run to it after the base steps. The field is set only in RegisterServices, so
 * Init and Run depend on that having run first.
 */
using Core.Api.Lifecycle;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// MultiLanguageToolCF class
    /// </summary>
    public class MultiLanguageToolCF : ToolBase
    {
        #region Fields

        /// <summary>
        /// Field for MultiLanguageServiceCF
        /// </summary>
        private MultiLanguageServiceCF multiLanguageService;

        #endregion

        #region Methods

        /// <summary>
        /// Init method
        /// </summary>
        protected override void Init()
        {
            this.Name = "MultiLanguage"; 
            // The base initialization finishes before the service's own Init.
            base.Init();
            ((IStartup)this.multiLanguageService).Init();
        }

        /// <summary>
        /// RegisterServices method
        /// </summary>
        protected override void RegisterServices()
        {
            // The same instance is kept in the field so Init and Run can reach its IStartup
            // members.
            this.multiLanguageService = new MultiLanguageServiceCF();
            RegisterService<IMultiLanguageServiceCF>(this.multiLanguageService);
        }

        /// <summary>
        /// Run method
        /// </summary>
        protected override void Run()
        {
            // As in Init, the base step runs before the service's.
            base.Run();
            ((IStartup)this.multiLanguageService).Run();
        }

        #endregion
    }
}
