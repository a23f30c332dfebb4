using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Transfer.Feature
{
    /// <summary>
    /// Activates the functionality of remembering the zip password.
    /// </summary>
    public sealed class RememberZipPasswordFeature : SecuredFeature
    {
        /// <summary>
        /// Initializes a new instance for the <see cref="RememberZipPasswordFeature"/> class.
        /// </summary>
        public RememberZipPasswordFeature()
            : base(false, true)
        {
            
        }

        /// <summary>
        /// Gets the internal id.
        /// </summary>
        protected override System.Guid InternalId => new System.Guid("A52BBF08-9FCF-454E-B1AA-AB9B3B9E38DE");

        /// <summary>
        /// Gets the external id.
        /// </summary>
        protected override int ExternalId => 1049;

        /// <summary>
        /// Gets the required security level.
        /// </summary>
        protected override Core.Api.Feature.SecurityLevel RequiredSecurityLevel => Core.Api.Feature.SecurityLevel.User;

        /// <summary>
        /// Gets the friendly name.
        /// </summary>
        protected override string FriendlyName => TextsIde.RememberZip_FriendlyName;

        /// <summary>
        /// Gets the description.
        /// </summary>
        protected override string Description => TextsIde.RememberZip_Description;

        /// <summary>
        /// Gets a value whether the feature is essential.
        /// </summary>
        protected override bool IsEssential => false;
    }

    /// <summary>
    /// Registers the remember-zip-password feature with the feature security service so its
    /// activation state can be queried during download setup.
    /// </summary>
    [PeldevioTool]
    internal sealed class RememberZipPasswordFeatureToolIde : ToolBaseIde
    {
        protected override void RegisterFeatureAccess()
        {
            // The base registrations run first, so this tool only adds its own feature on top of
            // them.
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new RememberZipPasswordFeature());
        }
    }
}
