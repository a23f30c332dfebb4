/*
 * Counts the objects placed on a screen, grouped by a key, and stores one
 * DesignerProjectItemMetadata record per screen window with its name, its template screen's name
 * and a count per key. Keys come from IScreenObjectMetadataKey.GetKey() when available, otherwise
 * from the element's type or, for Windows Forms hosts, the hosted control's type. The type name is
 * shortened to its simple name for a fixed list of types and for two namespace prefixes. Unlike
 * the legacy finder, no element is filtered out. The shown ScreenObjectMetadataProvider uses this
 * class as its generic argument.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using Core.Api.CrossReference;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Controls.PeldevioWindowsFormsHost;
    using Peldevio.ApplicationFramework.Controls.Screen;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.CrossReference;
    using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

    /// <summary>
    /// Defines a class to find a screen object metadata contained in a screen.
    /// </summary>
    public class ScreenObjectMetadataFinder : ScreenObjectsCrossReferenceFinder
    {
        /// <summary>
        /// Full type names in this list are reported by their simple Name instead of their full
        /// name.
        /// </summary>
        private static readonly IReadOnlyList<string> Exceptions = new[] { "Zallanex.Parameters.Screens.ParametersControl", "Zallanex.SimulatorScreens.SimulatorScreenUserControl", "SE.ApplicationFramework.ReportsControl.ReportsControl", "ExceptionTypeNamePlaceholder" };

        /// <summary>
        /// Full type names beginning with this prefix are reported by their simple Name.
        /// </summary>
        private static readonly string ApplicationFrameworkExceptionStart = "ApplicationFrameworkPrefixPlaceholder";

        /// <summary>
        /// Full type names beginning with this prefix are likewise reported by their simple Name.
        /// </summary>
        private static readonly string ZallanexExceptionStart = "VendorPrefixPlaceholder";

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenObjectMetadataFinder"/> class.
        /// </summary>
        public ScreenObjectMetadataFinder()
            : base(nameof(ScreenObjectMetadataFinder), ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
        {
        }

        /// <inheritdoc/>
        public override void FindReferences<TTarget, TSource>(
            ICrossReferenceContainerSignature storageContainer,
            object target,
            Action<TTarget, string, TSource> actionToPerform)
        {
            if (target is not ScreenWindow screen)
            {
                return;
            }

            // Uses the inherited object collection, so group handling here is whatever the base
            // class does.
            var screenObjects = GetScreenObjects(screen);

            // Every object counts, whether or not it is a legacy item. For example, three elements
            // with key K produce one detail with Key K and Value "3".
            var grpInformation = screenObjects.GroupBy(
                element =>
                {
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

                    return GetName(((PeldevioWindowsFormsHost)element).Control.GetType());
                })?.Select(grp => new DesignerProjectItemMetadataDetail()
                {
                    Key = grp.Key,
                    Value = grp.Count().ToString(),
                })?.ToList() ?? null;

            // ScreenName comes from the window's Name here; TemplateScreen is null when the screen
            // has no template.
            storageContainer.AddReference(new DesignerProjectItemMetadata()
            {
                ItemName = "ScreenObjects",
                ScreenName = screen.Name,
                TemplateScreen = screen.TemplateScreen?.Name,
                Details = grpInformation,
            });
        }

        /// <summary>
        /// For example, a type whose full name is in Exceptions returns its Name, and any other
        /// type returns its FullName unchanged. A null FullName is returned as null, which becomes
        /// a null grouping key.
        /// </summary>
        private static string GetName(Type type)
        {
            if (!string.IsNullOrWhiteSpace(type.FullName)
                && (Exceptions.Contains(type.FullName)
                    || type.FullName.StartsWith(ApplicationFrameworkExceptionStart)
                    || type.FullName.StartsWith(ZallanexExceptionStart)))
            {
                return type.Name;
            }

            return type.FullName;
        }
    }
}
