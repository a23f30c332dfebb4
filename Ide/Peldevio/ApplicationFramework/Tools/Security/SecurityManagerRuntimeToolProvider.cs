using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Security;

namespace Peldevio.ApplicationFramework.Tools.Security
{
  /// <summary>
  /// User Security Manager Tool Provider Implementation
  /// </summary>
  [Export(typeof(IRuntimeToolProvider))]
  internal sealed class SecurityManagerRuntimeToolProvider:RuntimeToolBase<SecurityManagerToolCF, SecurityManagerTool>
  {
		/// <summary>
		/// Constructor
		/// </summary>
		public SecurityManagerRuntimeToolProvider()
		{
		}
};
}
