/*
 * Exposes the alarm runtime tool to MEF as an IRuntimeToolProvider; all of its behaviour comes
 * from RuntimeToolBase for AlarmTool.
 */
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Core.Api.CrossReference;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    /// <summary>
    /// Provider for <see cref="AlarmTool"/>
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class AlarmToolProvider : RuntimeToolBase<AlarmTool>
    {
        public AlarmToolProvider() { }
    }
}
