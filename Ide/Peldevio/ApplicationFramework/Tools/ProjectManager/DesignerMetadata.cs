using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// What a designer type's <see cref="DesignerPresentationAttribute"/> says about it: its group,
    /// its display name and its icon.
    /// </summary>
    internal static class DesignerMetadata
    {
        /// <summary>
        /// The group the type's items are put in, or an empty string for a type without
        /// presentation.
        /// </summary>
        public static string GetDesignerGroupFromType(Type type)
        {
            return GetPresentation(type)?.GroupDisplayName ?? string.Empty;
        }

        /// <summary>
        /// The function display name, looked up as a text: in the resource the attribute names,
        /// else in the runtime and IDE texts; a name no text holds is shown as it is. A type
        /// without one shows its type name.
        /// </summary>
        public static string GetFunctionDisplayNameFromType(Type type)
        {
            DesignerPresentationAttribute presentation = GetPresentation(type);
            string key = presentation?.FunctionDisplayName;
            if (string.IsNullOrEmpty(key))
            {
                return type?.Name ?? string.Empty;
            }

            if (!string.IsNullOrWhiteSpace(presentation.TextResourceAssembly) && !string.IsNullOrWhiteSpace(presentation.TextResourceName))
            {
                try
                {
                    var resourceManager = new ResourceManager(presentation.TextResourceName, Assembly.Load(presentation.TextResourceAssembly));
                    string text = resourceManager.GetString(key);
                    if (!string.IsNullOrEmpty(text))
                    {
                        return text;
                    }
                }
                catch (Exception exception) when (exception is MissingManifestResourceException || exception is System.IO.IOException || exception is BadImageFormatException)
                {
                    // The named resource is not there; the shared texts are tried.
                }
            }

            string sharedText = GetText(TextsCF.ResourceManager, key) ?? GetText(TextsIde.ResourceManager, key);
            return string.IsNullOrEmpty(sharedText) ? key : sharedText;
        }

        public static string GetDesignerFontIconFromType(Type type)
        {
            return GetPresentation(type)?.FontIcon ?? string.Empty;
        }

        /// <summary>
        /// The presentation names no icon font, so an item shows its icon in the default one.
        /// </summary>
        public static string GetDesignerFontFamilyNameFromType(Type type)
        {
            return string.Empty;
        }

        /// <summary>
        /// The presentation names no icon font, so there is no font location either.
        /// </summary>
        public static string GetDesignerFontFamilyBaseUriStringFromType(Type type)
        {
            return string.Empty;
        }

        private static DesignerPresentationAttribute GetPresentation(Type type)
        {
            return type?.GetCustomAttributes(typeof(DesignerPresentationAttribute), true).OfType<DesignerPresentationAttribute>().FirstOrDefault();
        }

        private static string GetText(ResourceManager resourceManager, string key)
        {
            try
            {
                return resourceManager.GetString(key);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
