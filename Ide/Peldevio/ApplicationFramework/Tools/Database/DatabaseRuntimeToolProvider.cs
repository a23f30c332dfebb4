/*
 * Registers a runtime tool provider through the MEF Export attribute; all behaviour is inherited
 * from RuntimeToolBase.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class DatabaseRuntimeToolProvider : RuntimeToolBase<DatabaseToolCF, DatabaseTool>
    {
    }
}
