/*
 * Records the source URI of each MediaPlayer target, with the player's full name and the name of
 * its source dependency property; other targets and players without a URI add nothing.
 */
using System;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Media;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public class UriCrossReferenceFinder : CrossReferenceFinder
    {
        public UriCrossReferenceFinder() : base(nameof(CrossReferenceTypes.Uri))
        {}

        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            MediaPlayer mediaPlayer = target as MediaPlayer;

            if (mediaPlayer == null)
                return;

            var targetFullName = ElementHelper.GetFullName(mediaPlayer);

            Uri uri = mediaPlayer.UriSource;

            if (uri == null)
                return;

            // Only UriSource is read, while the item is labelled with the name of SourceProperty.
            var crossReferenceItem = new UriCrossReferenceItem(targetFullName, MediaPlayer.SourceProperty.Name, uri);

            storageContainer.AddReference(crossReferenceItem);
        }
    }
}
