using Core.Api.DI;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.ErrorListManager.ViewModels;
using Peldevio.ApplicationFramework.Tools.WindowManager;

namespace Peldevio.ApplicationFramework.Tools.Build.ErrorListManager
{
    /// <summary>
    /// Registers the error list (build errors and warnings, project load errors) as the error list
    /// service, and creates its tool window (titled <see cref="TextsIde.ErrorList"/>, as the build
    /// tool and the merge runner look it up) as the window manager's auto-hide
    /// <see cref="ErrorToolWindowHolder"/>, after the window manager has made the main window.
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(WindowManager.WindowManager))]
    public sealed class ErrorListTool : ToolBaseIde
    {
        private readonly ErrorListViewModel viewModel = new ErrorListViewModel();

        public ErrorListTool()
        {
            Name = nameof(ErrorListTool);
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            base.RegisterServiceLazy<IErrorListService>(() => viewModel);
        }

        protected override void Init()
        {
            base.Init();
            GetService<IWindowServiceIde>().CreateAutoHideToolWindow<ErrorToolWindowHolder>(() => new ErrorListView(viewModel), Name, TextsIde.ErrorList, null, true);
        }
    }
}
