/*
 * Exported through MEF as an IRuntimeToolProvider whose whole behavior comes from RuntimeToolBase,
 * typed with SystemTagToolCF and SystemTagTool.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.SystemTag
{
  [Export(typeof(IRuntimeToolProvider))]
  internal sealed class SystemTagToolProvider : RuntimeToolBase<SystemTagToolCF, SystemTagTool>
  {
  }
}
