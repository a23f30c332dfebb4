namespace Peldevio.ApplicationFramework.Tools.Template
{
    #region Using Directives

    using Brand;
    using ScreenObjectDecorator;
    using Core.Api;
    using Core.Api.DI;
    using Core.Api.Tools;
    using Interfaces;

    #endregion

    /// <summary>
    /// This class describes the functionality of Template Management Tool.
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(BrandToolIde), typeof(ScreenObjectDecoratorTool))]
    public class TemplateTool : Common.Tools.ToolBaseIde
    {
        #region Tool Base Members

        /// <summary>
        /// Register tool services.
        /// </summary>
        protected override void RegisterServices()
        {
            // Registered lazily, so a TemplateService is only built when someone first asks for
            // ITemplateService.
            base.RegisterServices();
            this.RegisterServiceLazy<ITemplateService>(() => new TemplateService());
        }

        #endregion Tool Base Members
    }
}
