/*
 * Adds a web-server-config tool to the IDE. It registers ExtensionWebServerConfigFeature for
 * feature access and, as an exported IRuntimeToolProvider, offers ExtensionWebServerConfigToolCF
 * as a runtime tool only while the feature security service reports that feature as activated.
 * Both services are held as lazy handles, and the security service's value is read only when
 * RuntimeTools is enumerated.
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

namespace Peldevio.ApplicationFramework.CustomerExtensions.WebServerConfig
{
    /// <summary>
    /// Creates the required objects to initialize the Web-Server-Config Tool on IDE-side.
    /// </summary>
    [PeldevioTool]
    [Export(typeof(IRuntimeToolProvider))]
    public class ExtensionWebServerConfigToolIde : ToolBaseIde, IRuntimeToolProvider
    {
        #region Fields
        private readonly ILazy<IRuntimeToolService> m_RuntimeToolCreator;
        private readonly ILazy<IFeatureSecurityServiceIde> m_SecurityServiceIde;
        #endregion

        #region Constructors
        /// <summary>
        /// Standard constructor for the IDE-side Web-Server-Config tool
        /// </summary>
        public ExtensionWebServerConfigToolIde() : this(GetServiceLazy<IRuntimeToolService>(), GetServiceLazy<IFeatureSecurityServiceIde>())
        {

        }

        /// <summary>
        /// Both lazy handles are asserted non-null before being stored; the public constructor
        /// supplies them from GetServiceLazy.
        /// </summary>
        private ExtensionWebServerConfigToolIde(ILazy<IRuntimeToolService> runtimeToolCreator, ILazy<IFeatureSecurityServiceIde> featureSecurityService)
        {
            Assert.IsNotNull(runtimeToolCreator, "runtimeToolCreator");
            m_RuntimeToolCreator = runtimeToolCreator;

            Assert.IsNotNull(featureSecurityService, "featureSecurityService");
            m_SecurityServiceIde = featureSecurityService;
        }
        #endregion

        #region Protected Methods
        protected override void RegisterFeatureAccess()
        {
            // Calling the base first keeps whatever access the base class registers before this
            // tool adds its own feature.
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new ExtensionWebServerConfigFeature());
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets a dependent RuntimeTool that needs to be instantiated alongside this IDE-side tool.
        /// </summary>
        public IEnumerable<Type> RuntimeTools
        {
            get
            {
                // Because this getter is an iterator, the activation check runs on each
                // enumeration rather than when the property is read; an inactive feature yields an
                // empty sequence.
                if (m_SecurityServiceIde.Value.IsActivated<ExtensionWebServerConfigFeature>())
                    yield return typeof(ExtensionWebServerConfigToolCF);
            }
        }
        #endregion
    }
}
