/*
 * Exports an IRuntimeToolProvider through MEF. It offers the region settings tool type
 * RegionSettingsToolCF for both CE and PC targets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools;

namespace Peldevio.ApplicationFramework.Tools.RegionSettings
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class RegionToolProvider :
        RuntimeToolBase<RegionSettingsToolCF>
    {
        /// <summary>
        /// The target description is never read here. Each method's sequence always holds exactly
        /// this one type.
        /// </summary>
        protected override IEnumerable<Type> GetCERuntimeTools(ITerminalDescription targetDescription)
        {
            yield return typeof(RegionSettingsToolCF);
        }

        protected override IEnumerable<Type> GetPCRuntimeTools(ITerminalDescription targetDescription)
        {
            yield return typeof(RegionSettingsToolCF);
        }
    }
}
