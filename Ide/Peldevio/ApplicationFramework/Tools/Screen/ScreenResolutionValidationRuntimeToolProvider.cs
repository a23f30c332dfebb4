#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Peldevio.ApplicationFramework.Interfaces;

using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Core.Api.Service;
using Core.Api.Utilities;

using Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements;
using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    /// <summary>
    /// Provides screen resolution validation runtime tools.
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class ScreenResolutionValidationRuntimeToolProvider : IRuntimeToolProvider
    {
        private readonly ILazy<ITargetService> _targetService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenResolutionValidationRuntimeToolProvider"/> class.
        /// </summary>
        public ScreenResolutionValidationRuntimeToolProvider()
            : this(ServiceContainerCF.GetServiceLazy<ITargetService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenResolutionValidationRuntimeToolProvider"/> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        public ScreenResolutionValidationRuntimeToolProvider(ILazy<ITargetService> targetService)
        {
            this._targetService = targetService;
        }

        /// <summary>
        /// Gets all runtime tools.
        /// </summary>
        public IEnumerable<Type> RuntimeTools
        {
            get
            {
                // The same target service instance is asked about each target, and the check runs
                // on every enumeration, so the result follows the targets supported at that
                // moment.
                if (this._targetService.Value.SupportsTarget(SystemConstants.IdtTargetId) 
                    || this._targetService.Value.SupportsTarget(SystemConstants.PanelTargetId) 
                    || this._targetService.Value.SupportsTarget(SystemConstants.PanelExTargetId))
                {
                    // The setting type and the validation type are yielded together; when none of
                    // the three targets is supported, the sequence is empty.
                    yield return typeof(ScreenResolutionValidationSetting);
                    yield return typeof(ScreenResolutionValidation);
                }
            }
        }
    }
}
