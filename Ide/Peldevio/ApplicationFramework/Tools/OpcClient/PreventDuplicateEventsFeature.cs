using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Licensed, non-essential feature for preventing duplicate events, requiring only the basic
    /// security level.
    /// </summary>
    public class PreventDuplicateEventsFeature : SecuredFeature
    {
        public PreventDuplicateEventsFeature()
            : base(false, true) { }

        /// <summary>
        /// Internal constant feature ID
        /// </summary>
        protected override Guid InternalId
        {
            // This GUID must stay fixed, since it identifies the feature across builds.
            get { return FeatureGuid; }
        }

        /// <summary>
        /// External constant feature ID
        /// </summary>
        protected override int ExternalId
        {
            get { return (int)IdentCommonCF.OpcClientControllerTool.PreventDuplicateEventsLicense; }
        }

        /// <summary>
        /// Feature required license
        /// </summary>
        protected override SecurityLevel RequiredSecurityLevel
        {
            get { return SecurityLevel.Basic; }
        }

        /// <summary>
        /// Friendly name of the feature
        /// </summary>
        protected override string FriendlyName
        {
            get { return TextsIde.PreventDuplicateEventsFeature_FriendlyName; }
        }

        /// <summary>
        /// Description of the feature
        /// </summary>
        protected override string Description
        {
            get { return TextsIde.PreventDuplicateEventsFeature_Description; }
        }

        /// <summary>
        /// Is the feature essential or mandatory?
        /// </summary>
        protected override bool IsEssential
        {
            // Matches the isEssential value passed to the base constructor; the two should be
            // changed together.
            get { return false; }
        }

        private static readonly Guid FeatureGuid = new Guid("9ce9e8f3-640a-4b85-969a-9b12c77aceb0");
    }
}
