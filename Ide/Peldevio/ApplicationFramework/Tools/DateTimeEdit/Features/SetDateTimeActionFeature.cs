/*
 * Set-date-time action feature that forwards isEnabled to Feature and always passes false as the
 * first argument.
 */
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces.Features;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit.Features
{
    public class SetDateTimeActionFeature : Feature, ISetDateTimeActionFeature
    {
    public SetDateTimeActionFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
