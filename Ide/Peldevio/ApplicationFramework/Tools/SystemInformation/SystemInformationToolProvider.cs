using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Peldevio.ApplicationFramework.RuntimeControl;
using Core.Api.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.SystemInformation
{
    /// <summary>
    /// Defines a provider for the class <see cref="SystemInformationToolCF"/>.
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Not needed here")]
    internal sealed class SystemInformationToolProvider : RuntimeToolBase<SystemInformationToolCF, SystemInformationTool>
    {
    }
}
