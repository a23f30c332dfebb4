/*
 * IDE form of the reference sample tool, which also acts as its own runtime tool provider.
 * RegisterServices creates one ReferenceSampleServiceIde, registers it under both service
 * interfaces and stores it in m_SampleService. Init then adds the runtime service's action types.
 * Run loads the user settings and Stop saves a new settings object. HasAccess and RuntimeTools
 * both ask the feature security service whether ReferenceSampleFeature is activated;
 * RegisterFeatureAccess is what registers that feature.
 */
using Core.Api.RuntimeControl;
using Core.Api.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Tools.ReferenceSample.Service
{
    internal sealed class ReferenceSampleToolIde : ReferenceSampleTool, IToolIde, IRuntimeToolProvider
    {
        private readonly Lazy<IFeatureSecurityServiceIde> _featureSecurityService;

        /// <summary>
        /// Instantiate a new instance of ReferenceSampleToolIde.
        /// </summary>
        [ImportingConstructor]
        public ReferenceSampleToolIde(Lazy<IFeatureSecurityServiceIde> featureSecurityService)
        {
            // The lazy must exist but is not evaluated here, so the security service is resolved
            // only when access or the runtime tools are first queried.
            Assert.IsNotNull(featureSecurityService);
            _featureSecurityService = featureSecurityService;
        }

        protected override void RegisterServices()
        {
            var sampleServiceIde = new ReferenceSampleServiceIde();

            RegisterService<IReferenceSampleService>(sampleServiceIde);
            RegisterService<IReferenceSampleServiceIde>(sampleServiceIde);

            m_SampleService = sampleServiceIde;
        }

        protected override void Init()
        {
            base.Init();

            var actionService = GetService<IActionService>();
            actionService.AddActionTypeFromTool(typeof(IReferenceSampleService));
        }

        protected override void Run()
        {
            base.Run();

            var service = GetService<IFileSettingsService>();
            service.LoadUserSettings<ReferenceSampleToolSettings>();
        }

        protected override void Stop()
        {
            base.Stop();

            var service = GetService<IFileSettingsService>();
            // Each stop persists a new object with SomeSetting set to true.
            var settings = new ReferenceSampleToolSettings { SomeSetting = true };
            service.SaveUserSettings(settings);
        }

        bool IToolIde.HasAccess => IsFeatureActivated();

        private bool IsFeatureActivated()
        {
            return _featureSecurityService.Value.IsActivated<ReferenceSampleFeature>();
        }

        void IToolIde.RegisterFeatureAccess()
        {
            _featureSecurityService.Value.Register(new ReferenceSampleFeature());
        }

        IEnumerable<Type> IRuntimeToolProvider.RuntimeTools
        {
            get
            {
                // When the feature is inactive the sequence is empty. The check runs each time the
                // sequence is enumerated, not when the property is read.
                if (IsFeatureActivated())
                {
                    yield return typeof(ReferenceSampleTool);
                }
            }
        }
    }
}
