namespace MacroExtensions.Macro
{
    using MacroExtensions.Interface;

    using Peldevio.ApplicationFramework.Tools;

    /// <summary>
    /// The macro action tool that exposes the ButtonOnMacro and ButtonOffMacro actions to XML-ML configured pushbuttons.
    /// </summary>
    public class MacroActionTool : ToolBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MacroActionTool"/> class.
        /// </summary>
        public MacroActionTool()
        {
            this.Name = "MacroActionTool";
        }

        /// <summary>
        /// Registers the services.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            this.RegisterService<IMacroActionService>(new MacroActionService());
        }
    }
}
