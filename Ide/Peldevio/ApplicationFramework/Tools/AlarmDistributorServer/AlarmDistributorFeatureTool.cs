/*
 * Registers a tool for export through MEF whose feature-access registration does nothing, so it
 * contributes no feature access.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    [Export(typeof(Core.Api.Tools.ITool))]
    internal class AlarmDistributorFeatureTool : ToolBaseIde
    {
        protected override void RegisterFeatureAccess()
        {
        }
    }
}
