/*
 * Declares an essential feature, needing security level L1, for showing milliseconds in the alarm
 * viewer. It gives its SecuredFeature base a fixed Guid, an external id taken from
 * ApplicationFeatures, and a localized name and description.
 */
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
    [BrandedFeature]
    public class ShowMillisecondsInAlarmViewerFeature: SecuredFeature
    {
        public ShowMillisecondsInAlarmViewerFeature()
            : base(true, true)
        {
        }

        protected override Guid InternalId
        {
            // A new Guid is parsed from the same constant on every get, so all instances and calls
            // report an equal id.
            get { return new Guid("c339757e-0c2c-40da-86b9-9a21cfea58a1"); }
        }

        protected override int ExternalId
        {
            get { return (int)ApplicationFeatures.ShowMillisecondsInAlarmViewer; }
        }

        protected override SecurityLevel RequiredSecurityLevel
        {
            get { return SecurityLevel.L1; }
        }

        protected override string FriendlyName
        {
            get { return TextsCF.ShowMillisecondsInAlarmViewer_FriendlyName; }
        }

        protected override string Description
        {
            get { return TextsCF.ShowMillisecondsInAlarmViewer_Description; }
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
