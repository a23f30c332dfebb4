/*
 * Exports, through MEF as an IRuntimeToolProvider, a provider that offers the same
 * SystemSettingsToolCF runtime tool type for both CE and PC targets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.SystemSettingsTool;

namespace Peldevio.ApplicationFramework.Tools.SystemSettingsTool
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class SystemSettingsToolProvider :
        RuntimeToolBase<SystemSettingsToolCF>
    {
        /// <summary>
        /// The terminal description is ignored, so every CE terminal gets this one tool type.
        /// </summary>
        protected override IEnumerable<Type> GetCERuntimeTools(
            ITerminalDescription description)
        {
            yield return typeof(SystemSettingsToolCF);
        }

        /// <summary>
        /// This yields the same CF tool type as the CE path and also ignores the description.
        /// </summary>
        protected override IEnumerable<Type> GetPCRuntimeTools(
            ITerminalDescription description)
        {
            yield return typeof(SystemSettingsToolCF);
        }
    }
}
