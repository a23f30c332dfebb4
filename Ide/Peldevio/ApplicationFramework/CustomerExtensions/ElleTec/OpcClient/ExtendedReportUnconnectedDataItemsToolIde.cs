/*
 * Lists ExtendedReportUnconnectedDataItemsToolCF as a runtime tool only while the
 * ExtendedReportUnconnectedDataItems feature is activated. It also registers that feature during
 * IDE feature registration. The tool holds lazy handles to the runtime tool service and the
 * feature security service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.RuntimeControl;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ElleTec.OpcClient
{
    [PeldevioTool]
    [Export(typeof(IRuntimeToolProvider))]
    public class ExtendedReportUnconnectedDataItemsToolIde : ToolBaseIde, IRuntimeToolProvider
    {
        private readonly ILazy<IRuntimeToolService> _extendedReportUnconnectedDataItemsToolIde;
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityServiceIdeLazy;

        public ExtendedReportUnconnectedDataItemsToolIde() 
            :   this(GetServiceLazy<IRuntimeToolService>()
                , GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Because this constructor is private, instances are created only through the
        /// parameterless constructor, which supplies both handles from the service container.
        /// </summary>
        private ExtendedReportUnconnectedDataItemsToolIde(ILazy<IRuntimeToolService> extendedReportUnconnectedDataItemsToolIde,
                                                   ILazy<IFeatureSecurityServiceIde>@featureSecurityServiceIdeLazy)
        {
            Assert.IsNotNull(extendedReportUnconnectedDataItemsToolIde, nameof(extendedReportUnconnectedDataItemsToolIde));

            _extendedReportUnconnectedDataItemsToolIde = extendedReportUnconnectedDataItemsToolIde;
            // Each handle is asserted non-null before it is stored, so a missing service fails at
            // construction rather than at first use.
            Assert.IsNotNull(featureSecurityServiceIdeLazy, nameof(featureSecurityServiceIdeLazy));

            _featureSecurityServiceIdeLazy = featureSecurityServiceIdeLazy;
        }

        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            // Only registers the feature; unlike the BraroTix tools, no IDE service is replaced,
            // and activation affects only the runtime tool list.
            RegisterFeatureAccess(new ExtendedReportUnconnectedDataItemsFeature());

        }

        /// <summary>
        /// This is public rather than an explicit implementation, and there is no target check, so
        /// the tool is listed for every target once the feature is active.
        /// </summary>
        public IEnumerable<Type> RuntimeTools
        {
            get
            {
                if (!_featureSecurityServiceIdeLazy.Value.IsActivated<ExtendedReportUnconnectedDataItemsFeature>())
                {
                    yield break;
                }
                yield return typeof(ExtendedReportUnconnectedDataItemsToolCF);

            }
        }
    }
}
