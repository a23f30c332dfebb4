using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.ErrorListManager.ViewModels;

namespace Peldevio.ApplicationFramework.Tools.Build.ErrorListManager
{
    /// <summary>
    /// Registers the error list (build errors and warnings, project load errors) as the error list
    /// service.
    /// </summary>
    [PeldevioTool]
    public sealed class ErrorListTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            base.RegisterServiceLazy<IErrorListService>(() => new ErrorListViewModel());
        }
    }
}
