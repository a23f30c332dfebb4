/*
 * Exports TalrabexTool to MEF as an IRuntimeToolProvider; behavior comes wholly from
 * RuntimeToolBase, and this sealed class adds no members.
 */
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Talrabex;
using Peldevio.ApplicationFramework.Common;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.IndependentRuntimeTools
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class TalrabexToolProvider : RuntimeToolBase<TalrabexTool>
    {
    }
}
