#region Using Directives

using System.Collections.Generic;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    /// <summary>
    /// Flags projects whose application language is one of the listed obsolete keyboard cultures.
    /// </summary>
    internal sealed class UnsupportedFeatureKeyboardCulture : IUnsupportedFeature
    {
        /// <summary>
        /// Method to check if the given <paramref name="cultureString" /> is an obsolete language.
        /// </summary>
        /// <param name="cultureString">The string representation of the language.</param>
        /// <returns><see langword="true" /> if the given <paramref name="cultureString" /> is an obsolete language; otherwise <see langword="false" />.</returns>
        private static bool IsObsoleteLanguage(string cultureString)
        {
            // The default comparer is case-sensitive, so "en-us" is not matched by "en-US". The
            // set is rebuilt on every call.
            HashSet<string> obsoleteLanguages = new HashSet<string>()
            {
                "ar-SA",
                "en-US",
                "vi-VN",
                "fa-IR",
                "fy",
                "ky",
                "ka",
            };

            // A null culture string, from a missing element or attribute, returns false.
            return obsoleteLanguages.Contains(cultureString);
        }

        /// <inheritdoc />
        bool IUnsupportedFeature.IsEnabled(IProjectDocument projectDocument)
        {
            // ApplicationLanguage may be absent; the null flows through to IsObsoleteLanguage.
            var applicationLanguage = projectDocument.Document.Element("Project")?.Element("ApplicationLanguage");
            string cultureString = applicationLanguage?.Attribute("CultureString")?.Value;

            return IsObsoleteLanguage(cultureString);
        }

        /// <inheritdoc />
        string IUnsupportedFeature.ErrorListMessage => TextsIde.UnsupportedFeatureObsoleteKeyboardCulture;

        /// <inheritdoc />
        string IUnsupportedFeature.DialogText => TextsIde.UnsupportedFeatureObsoleteKeyboardCulture;

        /// <inheritdoc />
        string IUnsupportedFeature.ExpandedDialogText => string.Empty;

        /// <inheritdoc />
        bool IUnsupportedFeature.IsDialogTextExpandable => false;

        /// <inheritdoc />
        bool IUnsupportedFeature.UseCustomDisplayLogic => false;

        /// <inheritdoc />
        UnsupportedFeatureVersion IUnsupportedFeature.Version => UnsupportedFeatureVersion.V3_5_1;
    }
}
