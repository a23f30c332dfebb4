using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    /// <summary>
    ///     Audit trail tool provider.
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class AuditTrailToolProvider : RuntimeToolBase<AuditTrailToolCF, AuditTrailTool>
    {
    }
}
