/*
 * Records one alarm viewer item for each AlarmViewerFX target, holding its full name, server
 * address, server port and maximum row count; the callback is not used, and any other target adds
 * nothing.
 */
using System;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    internal class AlarmViewerCrossReferenceFinder : CrossReferenceFinder
    {
        public AlarmViewerCrossReferenceFinder() : base(nameof(CrossReferenceTypes.AlarmViewer))
        {}

        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            if (!(target is AlarmViewerFX))
                return;

            AlarmViewerFX alarmViewer = (AlarmViewerFX) target;
            
            // Exactly one item is added per viewer, whatever its property values are.
            storageContainer.AddReference(new AlarmViewerCrossReferenceItem(ElementHelper.GetFullName(alarmViewer), alarmViewer.ServerAddress, alarmViewer.ServerPort, alarmViewer.MaximumAlarmViewerRows));
        }
    }
}
