using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Runtime
{
    /// <summary>
    /// Implements a feature, that when enabled allows mutiple VNC connections.
    /// </summary>
    public class MultipleVncConnectionFeature : SecuredFeature
    {
        /// <summary>
        /// Gets the number of available concurrent VNC connections.
        /// </summary>
        /// <value>4 in all supported cases.</value>
        public const int NumberOfVncConnections = 4;

        /// <summary>
        /// Initializes a new instance of the MultipleVncConnectionFeature class.
        /// </summary>
        public MultipleVncConnectionFeature()
            : base(true, true)
        {
        }

        /// <summary>
        /// Gets the internal id of the feature.
        /// </summary>
        protected override Guid InternalId
        {
            get
            {
                return new Guid("{7C999555-C373-4CD2-8A3E-94B89B9BA450}");
            }
        }

        /// <summary>
        /// Gets the external id of the feature.
        /// </summary>
        protected override int ExternalId
        {
            get
            {
                return 1005;
            }
        }

        /// <summary>
        /// Gets the security level required of the feature.
        /// </summary>
        protected override SecurityLevel RequiredSecurityLevel
        {
            get
            {
                return SecurityLevel.DeveloperOnly;
            }
        }

        /// <summary>
        /// Gets the feature's friendly name.
        /// </summary>
        protected override string FriendlyName
        {
            get
            {
                return TextsCF.MultipleVncConnectionFeature_FriendlyName;
            }
        }

        /// <summary>
        /// Gets the description of the feature.
        /// </summary>
        protected override string Description
        {
            get
            {
                return TextsCF.MultipleVncConnectionFeature_Description;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the feature is essential.
        /// </summary>
        /// <value>Always returns true.</value>
        protected override bool IsEssential
        {
            get
            {
                return true;
            }
        }
    }
}
