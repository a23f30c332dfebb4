using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Tools.ProjectConfiguration;
using Core.Api.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration
{
    /// <summary>
    ///     Loads the runtime tool extensions for the <see cref="ProjectUISettingsTool"/>.
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    class ProjectUISettingsToolProvider : IRuntimeToolProvider
    {
        /// <summary>
        /// Built once, so every read of RuntimeTools returns the same single-element sequence with
        /// ProjectUISettingsTool.
        /// </summary>
        private readonly IEnumerable<Type> _runtimeTools = new[] { typeof(ProjectUISettingsTool) };

        #region IRuntimeToolProvider Members

        /// <summary>
        ///     Returns <see cref="Type"/> of <see cref="ProjectUISettingsTool"/>.
        /// </summary>
        public IEnumerable<Type> RuntimeTools
        {
            get { return _runtimeTools; }
        }
        #endregion
    }
}
