/*
 * Exports this provider through MEF as an IRuntimeToolProvider. On each enumeration, RuntimeTools
 * yields only the GdiInitTool type.
 */
namespace Peldevio.ApplicationFramework.Tools.Platform
{
    using Core.Api.RuntimeControl;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    [Export(typeof(IRuntimeToolProvider))]
    internal class GdiInitToolProvider: IRuntimeToolProvider
    {
        public IEnumerable<System.Type> RuntimeTools
        {
            get
            {
                yield return typeof(GdiInitTool);
            }
        }
    }
}
