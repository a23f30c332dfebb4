/*
 * Offers HeadlessToolCF as a runtime tool only when the current target's terminal is headless,
 * reading the target through a lazily resolved ITargetService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.DI;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Headless
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class HeadlessRuntimeToolProvider : IRuntimeToolProvider
    {
        private readonly Core.Api.Utilities.ILazy<ITargetService> m_TargetService;

        public HeadlessRuntimeToolProvider() : this(ServiceContainerCF.GetServiceLazy<ITargetService>()) {}

        public HeadlessRuntimeToolProvider(Core.Api.Utilities.ILazy<ITargetService> targetService)
        {
            m_TargetService = targetService;
        }

        public IEnumerable<Type> RuntimeTools
        {
            get
            {
                // As an iterator, this check runs each time the sequence is enumerated, not when
                // the property is read, so it reflects the target current at that moment; a
                // non-headless terminal gives an empty sequence.
                if (m_TargetService.Value.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().IsHeadless)
                {
                    yield return typeof(HeadlessToolCF);
                }
            }
        }
    }
} 
