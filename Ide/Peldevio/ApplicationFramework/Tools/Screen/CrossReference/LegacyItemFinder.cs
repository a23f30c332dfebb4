/*
 * Records which legacy communication items a screen uses: for a screen window, it takes the
 * top-level canvas elements that are not groups, keeps only those implementing ILegacyItem, and
 * groups them by a key. The key comes from IScreenObjectMetadataKey.GetKey() when the element has
 * one, otherwise from the element's type name. For Windows Forms hosts, the hosted control's type
 * is used instead. One LegacyItemMetadata record per screen is added to the storage container,
 * with one detail per key listing the names of the elements that share it.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Design;
    using System.Linq;
    using System.Windows;
    using Core.Api.CrossReference;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost;
    using Peldevio.ApplicationFramework.Controls.Screen;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.CrossReference;
    using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
    using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
    using Screen = Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen;

    /// <summary>
    /// Defines a class to find the legacy comm items being used by all screen objects.
    /// </summary>
    public class LegacyItemFinder : ScreenObjectsCrossReferenceFinder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyItemFinder"/> class.
        /// </summary>
        public LegacyItemFinder()
            : base("LegacyItem", ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
        {
        }

        /// <summary>
        /// Takes the item-finder dependency directly rather than resolving it from the service
        /// container as the public constructor does.
        /// </summary>
        internal LegacyItemFinder(ILazy<IProjectItemFinder> projectItemFinderLazy)
            : base("LegacyItem", projectItemFinderLazy)
        {
        }

        /// <inheritdoc/>
        public override void FindReferences<TTarget, TSource>(
            ICrossReferenceContainerSignature storageContainer,
            object target,
            Action<TTarget, string, TSource> actionToPerform)
        {
            // Targets that are not screen windows are ignored, and nothing is added to the
            // container.
            if (target is not ScreenWindow screen)
            {
                return;
            }

            var screenObjects = GetScreenObjectsWithoutGroup(screen);
            // Stays empty when the target is not a FrameworkElement or ElementHelper returns a
            // null or empty name.
            var screenName = string.Empty;

            if (target is FrameworkElement fe)
            {
                var name = ElementHelper.GetScreenName(fe);

                if (!string.IsNullOrEmpty(name))
                {
                    screenName = name;
                }
            }

            // Elements that are not ILegacyItem get a null key and are removed by the following
            // Where. For example, legacy elements named "A" and "B" that both key to K become one
            // detail with Key K and Value "A, B".
            var legacyItemInformation = screenObjects.GroupBy(
                element =>
                {
                    if (element is not ILegacyItem)
                    {
                        return null;
                    }

                    // The metadata key takes precedence over any type-based key.
                    if (element is IScreenObjectMetadataKey screenObject)
                    {
                        return screenObject.GetKey();
                    }

                    var type = element.GetType();

                    // If the GetKey() method has been removed/renamed retrieve the full namespace of the Element type.
                    if (element is not PeldevioWindowsFormsHost)
                    {
                        // Elements that are not Windows Forms hosts are keyed by their own type name.
                        return GetName(type);
                    }

                    // Hosts are keyed by the hosted control's type so that different hosted
                    // controls do not all share the host's own type name.
                    return GetName(((PeldevioWindowsFormsHost)element).Control.GetType());
                })
                .Where(grp => grp.Key is not null)
                .Select(grp => new DesignerProjectItemMetadataDetail()
                {
                    Key = grp.Key,
                    Value = string.Join(", ", grp.Select(a => a.Name)),
                })?.ToList() ?? null;

            // The record is added even when the screen has no legacy items; Details is then an
            // empty list.
            storageContainer.AddReference(new LegacyItemMetadata()
            {
                ScreenName = screenName,
                ItemName = "LegacyItems",
                Details = legacyItemInformation,
            });
        }

        /// <summary>
        /// Type.FullName can be null, for example for generic type parameters; in that case the
        /// short Name is used, so the key is never null.
        /// </summary>
        private static string GetName(Type type)
        {
            return string.IsNullOrWhiteSpace(type.FullName) ? type.Name : type.FullName;
        }

        /// <summary>
        /// Only elements directly in the root screen's Canvas.Children that are FrameworkElements
        /// and not IGroup are returned. A null window yields an empty list.
        /// </summary>
        private static IEnumerable<FrameworkElement> GetScreenObjectsWithoutGroup(ScreenWindow screenWindow)
        {
            IList<FrameworkElement> screenObjects = new List<FrameworkElement>();

            if (screenWindow is null)
            {
                return screenObjects;
            }

            // The explicit cast throws if the service provider is not an IDesignerHost; the
            // following null check only covers a null provider.
            var designerHost = (IDesignerHost)screenWindow.ServiceProvider;

            if (designerHost is null)
            {
                return screenObjects;
            }

            // Elements are read through the designer host's root Screen component rather than from
            // the window argument itself.
            screenObjects = ((Screen)designerHost.RootComponent).ScreenWindow.Canvas.Children.OfType<FrameworkElement>().Where(
                element => element is not IGroup)?.ToList();

            return screenObjects;
        }
    }
}
