namespace MacroExtensions.Macro
{
    using MacroExtensions.Interface;

    using Peldevio.ApplicationFramework.Tools;

    /// <summary>
    /// The macro action tool that registers a macro action service which ignores all macro requests.
    /// </summary>
    public class MacroActionEmptyTool : ToolBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MacroActionEmptyTool"/> class.
        /// </summary>
        public MacroActionEmptyTool()
        {
            this.Name = "MacroActionEmptyTool";
        }

        /// <summary>
        /// Registers the services.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            this.RegisterService<IMacroActionService>(new NullMacroActionService());
        }
    }
}
