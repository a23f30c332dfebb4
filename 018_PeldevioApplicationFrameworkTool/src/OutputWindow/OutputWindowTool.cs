namespace Peldevio.ApplicationFramework.Tools.OutputWindow
{
    using Core.Api.DI;
    using Peldevio.ApplicationFramework.Common.Tools;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Registers the output window service: the output window's view model, which holds the
    /// printed lines, reached on the UI thread through the thread-safe wrapper.
    /// </summary>
    [PeldevioTool]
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
    }
}
