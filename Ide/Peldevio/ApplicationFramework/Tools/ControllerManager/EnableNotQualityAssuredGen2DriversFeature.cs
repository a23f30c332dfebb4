/*
 * Declares a secured feature that requires the CoreIde security level and is marked essential. It
 * is identified internally by a GUID built from a CFAssemblyId constant and externally by the
 * fixed number 212. Its name and description are localized TextsIde strings.
 */
using System;
using Peldevio.ApplicationFramework.Common.Features;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    internal sealed class EnableNotQualityAssuredGen2DriversFeature : SecuredFeature
    {
        public EnableNotQualityAssuredGen2DriversFeature()
            : base(false, true)
        {
        }

        protected override Guid InternalId
        {
            get
            {
                // Builds a new Guid from the same CFAssemblyId constant on every read, so each
                // call yields an equal value.
                return new Guid(CFAssemblyId.EnableNotQualityAssuredGen2DriversFeature_InternalId);
            }
        }
        protected override int ExternalId
        {
            get
            {
                return 212;
            }
        }
        protected override SecurityLevel RequiredSecurityLevel
        {
            get
            {
                return SecurityLevel.CoreIde;
            }
        }
        protected override string FriendlyName
        {
            get
            {
                // Both the name and the description are looked up in the localized texts on each
                // read, so they follow the current resource culture.
                return TextsIde.EnableNotQualityAssuredGen2DriversFeature_FriendlyName;
            }
        }
        protected override string Description
        {
            get
            {
                return TextsIde.EnableNotQualityAssuredGen2DriversFeature_Description;
            }
        }
        protected override bool IsEssential
        {
            get
            {
                return true;
            }
        }
    }
}
