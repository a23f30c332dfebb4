/*
 * Adds one screen-ID cross-reference item for each target that is an IScreen, pairing the screen's
 * full element name with its ScreenID. Any other target is ignored, and the actionToPerform
 * callback is not used. A screen therefore yields exactly one item per call.
 */
using System;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public class ScreenIdCrossReferenceFinder : CrossReferenceFinder
    {
        public ScreenIdCrossReferenceFinder()
            : base(CrossReferenceTypes.ScreenId.ToString())
        {
        }

        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            if (target is IScreen == false)
                return;

            var screen = (IScreen)target;
            var screenIdCrossReferenceItem = new ScreenIDCrossReferenceItem(ElementHelper.GetFullName(screen), screen.ScreenID);
            storageContainer.AddReference(screenIdCrossReferenceItem);
        }
    }
}
