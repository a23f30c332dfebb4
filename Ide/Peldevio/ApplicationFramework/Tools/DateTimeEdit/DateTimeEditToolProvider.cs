/*
 * Exports a runtime tool provider that pairs DateTimeEditToolCF with DateTimeEditTool; all of its
 * behavior comes from RuntimeToolBase.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class DateTimeEditToolProvider : RuntimeToolBase<DateTimeEditToolCF, DateTimeEditTool>
    {
    }
}
