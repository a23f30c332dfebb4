/*
 * Sealed system tag tool with no members of its own, declared as depending on the OPC client tool.
 */
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.SystemTag
{
    [DependentUpon(typeof(OpcClientTool))]
    public sealed class SystemTagTool : SystemTagToolCF
    {
    }
}
