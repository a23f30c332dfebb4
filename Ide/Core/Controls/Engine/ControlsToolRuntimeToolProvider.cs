/*
 * Exports through MEF a runtime tool provider that offers the ControlsTool type only when the
 * current target's terminal platform is known.
 */
using Core.Api.RuntimeControl;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Utilities.Assertion;
using Core.Api.ProjectTarget;
using Core.Api.Platform;
using Core.Controls.Engine;

namespace Core.Controls.Engine
{
    [Export(typeof(IRuntimeToolProvider))]
    public sealed class ControlsToolRuntimeToolProvider : IRuntimeToolProvider
    {
        private readonly Lazy<ITargetService> targetService;

        [ImportingConstructor]
        public ControlsToolRuntimeToolProvider(Lazy<ITargetService> targetService)
        {
            Assert.IsNotNull(targetService);
            this.targetService = targetService;
        }

        public IEnumerable<Type> RuntimeTools
        {
            get
            {
                // As an iterator, this check runs on each enumeration, not at construction, so the
                // lazy target service is first resolved then; an Unknown platform yields an empty
                // sequence.
                if (this.targetService.Value.CurrentTargetInfo.TerminalDescription.Platform == TargetPlatform.Unknown)
                {
                    yield break;
                }

                yield return typeof(ControlsTool);
            }
        }
    }
}
