namespace Peldevio.ApplicationFramework.Tools.OutputWindow
{
    using Core.Api.DI;
    using Core.Api.Tools;
    using Peldevio.ApplicationFramework.Common.Tools;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>
    /// Registers the output window service: the output window's view model, which holds the
    /// printed lines, reached on the UI thread through the thread-safe wrapper; and creates the
    /// output tool window (titled <see cref="TextsIde.Output"/>) that shows them, after the window
    /// manager has made the main window.
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(WindowManager.WindowManager))]
    public sealed class OutputWindowTool : ToolBaseIde
    {
        private readonly OutputWindowViewModel viewModel = new OutputWindowViewModel();

        public OutputWindowTool()
        {
            Name = nameof(OutputWindowTool);
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IOutputWindowService>(new ThreadSafeOutputWindowService(viewModel));
        }

        protected override void Init()
        {
            base.Init();
            GetService<IWindowServiceIde>().CreateToolWindow(() => new OutputWindowView(viewModel), Name, TextsIde.Output, null, true);
        }
    }
}
