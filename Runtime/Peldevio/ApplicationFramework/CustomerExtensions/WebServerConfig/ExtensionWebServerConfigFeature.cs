/*
 * Defines a secured feature with a fixed identity, operator-level access, a localized name and
 * description, and an essential flag; the web server configuration tool checks whether it is
 * activated.
 */
using System;
using Core.Api.Feature;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.CustomerExtensions.WebServerConfig
{
    public class ExtensionWebServerConfigFeature : SecuredFeature
    {
        /// <summary>
        /// Both base flags are passed as true.
        /// </summary>
        public ExtensionWebServerConfigFeature () : base (true, true)
        {
        }

        /// <summary>
        /// Each read parses the same literal, so the identity never changes between reads.
        /// </summary>
        protected override Guid InternalId { get { return new Guid ("6EB3CA87-134A-4774-BD5A-A8925A1A21A4"); } }

        protected override int ExternalId { get { return 1014; } }

        protected override SecurityLevel RequiredSecurityLevel { get { return SecurityLevel.Operator; } }

        protected override string FriendlyName { get { return TextsCF.ExtensionWebServerConfigFeature_FriendlyName; } }

        protected override string Description { get { return TextsCF.ExtensionWebServerConfigFeature_Description; } }

        protected override bool IsEssential { get { return true; } }
    }
}
