using Core.Api.DI;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Transfer.Transfer
{
    /// <summary>
    /// The tool which holds the <see cref="TransferClientViewService"/>.
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectManager))]
    public sealed class TransferClientTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();

            RegisterService<ITransferClientViewService>(new TransferClientViewService());
        }
    }
}
