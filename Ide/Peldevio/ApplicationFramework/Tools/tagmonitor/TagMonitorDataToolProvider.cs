/*
 * Exported through MEF as an IRuntimeToolProvider that adds nothing to RuntimeToolBase, which is
 * typed here with TagMonitorDataToolCF alone.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.TagMonitor;

namespace Peldevio.ApplicationFramework.Tools.tagmonitor
{
  [Export(typeof(IRuntimeToolProvider))]
  internal sealed class TagMonitorDataToolProvider : RuntimeToolBase<TagMonitorDataToolCF>
  {
  }
}
