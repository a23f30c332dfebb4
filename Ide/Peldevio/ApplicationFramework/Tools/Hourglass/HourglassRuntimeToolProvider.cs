/*
 * Exposes HourglassToolCF through MEF as the one runtime tool type this IRuntimeToolProvider
 * supplies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.Hourglass
{
    [Export(typeof(IRuntimeToolProvider))]
    public sealed class HourglassRuntimeToolProvider : IRuntimeToolProvider
    {
        public IEnumerable<Type> RuntimeTools
        {
            get
            {
                // Yields the type only; creating the tool is left to the caller.
                yield return typeof(HourglassToolCF);
            }
        }
    }
}
