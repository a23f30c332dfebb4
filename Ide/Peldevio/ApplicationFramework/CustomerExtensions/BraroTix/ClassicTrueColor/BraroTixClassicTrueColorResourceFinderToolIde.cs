/*
 * Adds BraroTix colour handling to the IDE and to the runtime tool list. During feature
 * registration it replaces the classic-true-colour resource finder service when the feature is
 * activated, and then registers the feature. As a runtime tool provider it offers the BraroTix
 * finder tool only if the feature is active and the current target's id is not 1. Both checks use
 * the same lazily held feature security service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Keyboard;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ClassicTrueColor;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.ClassicTrueColor
{
    [PeldevioTool]
    [Export(typeof(IRuntimeToolProvider))]
    [DependentUpon(typeof(ClassicTrueColorResourceFinderToolIde))]
    public class BraroTixClassicTrueColorResourceFinderToolIde : ToolBaseIde, IRuntimeToolProvider
    {
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityServiceIdeLazy;

        /// <summary>
        /// Chains to the injectable constructor with a lazy handle from the service container, so
        /// both construction paths store the same kind of handle.
        /// </summary>
        public BraroTixClassicTrueColorResourceFinderToolIde()
            : this(GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        public BraroTixClassicTrueColorResourceFinderToolIde(
            ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
        {
            // Only the handle is checked here; its Value is read later, during registration or
            // enumeration.
            Assert.IsNotNull(featureSecurityServiceIde, "featureSecurityServiceIde");

            _featureSecurityServiceIdeLazy = featureSecurityServiceIde;
        }

        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            // When the feature is inactive this returns early, so the existing finder service
            // stays in place.
            AddBraroTixClassicTrueColorResourceFinderServiceIfFeatureIsActivated();
            RegisterFeatureAccess(new BraroTixClassicTrueColorFeature());
        }

        private void AddBraroTixClassicTrueColorResourceFinderServiceIfFeatureIsActivated()
        {
            if (!_featureSecurityServiceIdeLazy.Value.IsActivated<BraroTixClassicTrueColorFeature>())
            {
                return;
            }

            ReplaceService<IClassicTrueColorResourceFinderService>(new BraroTixClassicTrueColorResourceFinderService());
        }

        /// <summary>
        /// This is an explicit interface implementation, so callers reach it only through
        /// IRuntimeToolProvider.
        /// </summary>
        IEnumerable<Type> IRuntimeToolProvider.RuntimeTools
        {
            get
            {
                if (!_featureSecurityServiceIdeLazy.Value.IsActivated<BraroTixClassicTrueColorFeature>())
                {
                    yield break;
                }

                // The target id is cast to int and compared with 1; for that target the list stays
                // empty even when the feature is active.
                if ((int) GetService<ITargetService>().CurrentTarget.Id == 1)
                {
                    yield break;
                }

                yield return typeof (BraroTixClassicTrueColorResourceFinderTool);
            }
        }
    }
}
