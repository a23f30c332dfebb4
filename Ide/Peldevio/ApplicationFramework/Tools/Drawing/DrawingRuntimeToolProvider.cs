/*
 * Exports two runtime tool providers through MEF so the host can find them as
 * IRuntimeToolProvider. The drawing provider adds nothing to its generic base, which gets
 * DrawingToolCF and DrawingTool as type arguments. The timer resolution provider overrides the CE
 * and PC tool lists so both yield TimerResolutionToolCF whatever terminal is passed in. It also
 * holds a lazy feature security service handle, by default taken from the service container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Drawing;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.TimerResolution;

namespace Peldevio.ApplicationFramework.Tools.Drawing
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class DrawingRuntimeToolProvider : RuntimeToolBase<DrawingToolCF, DrawingTool>
    {
    }
}

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class TimerResolutionToolProvider : RuntimeToolBase<TimerResolutionToolCF>
    {
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityService;

        /// <summary>
        /// Parameterless path passes the container's lazy handle for the feature security service;
        /// the other constructor lets a caller supply its own handle.
        /// </summary>
        public TimerResolutionToolProvider() : this(ServiceContainerCF
            .GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        public TimerResolutionToolProvider(ILazy<IFeatureSecurityServiceIde> featureSecurityService)
        {
            _featureSecurityService = featureSecurityService;
        }

        /// <summary>
        /// The terminal argument is ignored, so every CE terminal gets the same single tool type.
        /// </summary>
        protected override IEnumerable<Type> GetCERuntimeTools(ITerminalDescription terminal)
        {
            yield return typeof(TimerResolutionToolCF);
        }

        /// <summary>
        /// Same single tool type as on CE, again for every PC terminal.
        /// </summary>
        protected override IEnumerable<Type> GetPCRuntimeTools(ITerminalDescription terminal)
        {
            yield return typeof(TimerResolutionToolCF);
        }
    }
}
