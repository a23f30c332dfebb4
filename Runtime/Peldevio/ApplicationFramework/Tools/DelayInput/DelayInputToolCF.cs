using Peldevio.ApplicationFramework.Common.Tools;
using System.Windows.Forms;
using Core.Api;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DelayInput
{
    /// <summary>
    /// Delay input tool.
    /// </summary>
    public class DelayInputToolCF : ToolBase
    {
        /// <summary>
        /// Register the service in the Globals object.
        /// </summary>
        protected override void RegisterServices()
        {
        }
    }
}
