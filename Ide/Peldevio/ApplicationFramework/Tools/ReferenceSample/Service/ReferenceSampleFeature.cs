/*
 * Declares the reference sample feature: a name and description read from resources, a fixed GUID,
 * the external id 10000, no required security level, and essential status.
 */
using System;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Feature;
using System.Resources;

namespace Peldevio.ApplicationFramework.Tools.ReferenceSample.Service
{
    sealed class ReferenceSampleFeature : SecuredFeature
    {
        public ReferenceSampleFeature()
            : base(false, true)
        {
        }

        protected override string Description => Properties.Resources.REFERENCE_SAMPLE_SERVICE_DESCRIPTION;




        protected override string FriendlyName => Properties.Resources.REFERENCE_SAMPLE_SERVICE_NAME;

        /// <summary>
        /// A new Guid is parsed from the constant string on each read, so every call returns the
        /// same value.
        /// </summary>
        protected override Guid InternalId => new Guid("64C93CCB-CC39-4D1C-8ED0-14C140346C04");
        protected override int ExternalId => 10000;
        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.None;
        protected override bool IsEssential => true;
    }
}
