/*
 * Registers the tag import service with the tool, building it lazily from lazy handles to the
 * structured tag and OPC client services, so neither is resolved at registration.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    [PeldevioTool]
    public class TagImportTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterServiceLazy<ITagImportService>(() => new TagImportService(GetServiceLazy<IStructuredTagService>(), GetServiceLazy<IOpcClientServiceIde>()));
        }
    }
}
