/*
 * Defines a secured feature that gates selection of a storage provider. It is identified by a
 * fixed external number and a fixed GUID, is marked essential and requires full security level.
 * Its display name and description come from the localized IDE texts.
 */
namespace Peldevio.ApplicationFramework.Tools.Storage.Features
{
    using System;

    using Core.Api.Feature;

    using Peldevio.ApplicationFramework.Common.Features;
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>
    /// InternalId builds a new Guid from the same string on each read, so every read yields an
    /// equal value.
    /// </summary>
    public class EnableStorageProviderSelectionFeature : SecuredFeature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnableStorageProviderSelectionFeature"/> class.
        /// </summary>
        public EnableStorageProviderSelectionFeature()
            : base(false, true)
        {
        }

        /// <inheritdoc /> 
        protected override string Description => TextsIde.EnableStorageProviderSelectionFeature_Description;

        /// <inheritdoc />
        protected override int ExternalId => 247;

        /// <inheritdoc /> 
        protected override string FriendlyName => TextsIde.EnableStorageProviderSelectionFeature_FriendlyName;

        /// <inheritdoc />
        protected override Guid InternalId => new Guid("8462c461-0d63-46f8-9385-1e13d272b713");

        /// <inheritdoc />
        protected override bool IsEssential => true;

        /// <inheritdoc />
        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.Full;
    }
}
