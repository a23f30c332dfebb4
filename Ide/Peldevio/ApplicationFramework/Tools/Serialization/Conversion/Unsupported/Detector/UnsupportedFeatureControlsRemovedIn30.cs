#region Using Directives

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    /// <summary>
    /// Reports controls removed in 3.0 that are used in the *.SrsTheme files next to the project
    /// file. It is reported through the controls list rather than through its own message text.
    /// </summary>
    internal sealed class UnsupportedFeatureControlsRemovedIn30 : IUnsupportedFeature, IUnsupportedControls
    {
        /// <summary>
        /// Lookup ignores case, so an entry such as "control_aux_rect" also matches
        /// "Control_Aux_Rect" in a theme file.
        /// </summary>
        private static readonly HashSet<string> ControlsRemovedIn30 = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Button_Info_Symbol", "Button_Info_Text", "Button_Info_Confirm", "CheckBox_Standard",
            "CheckBox_Special", "CheckBox_Info", "ComboBox_Standard", "ComboBox_Special",
            "ComboBox_Info", "Container_Standard", "Container_Special", "Container_Info",
            "Common_Window_Info", "Common_Window_Special", "Common_Window_Standard", "Control_Auto_TrendPen",
            "control_aux_ellipsearc", "control_aux_ellipsesegment", "control_aux_full_pie", "control_aux_full_radialbar",
            "control_aux_halfpie", "control_aux_rect", "control_aux_rectroundedge", "control_aux_semicircle",
            "Control_Aux_Triangle", "Control_Aux_Triangle_1", "Control_Aux_Triangle_2", "Control_Aux_Triangle_3",
        };

        /// <inheritdoc />
        bool IUnsupportedFeature.IsEnabled(IProjectDocument projectDocument)
        {
            // Always enabled because its texts are empty; what it reports comes only from
            // GetControls.
            return true;
        }

        /// <inheritdoc />
        string IUnsupportedFeature.ErrorListMessage => string.Empty;

        /// <inheritdoc />
        string IUnsupportedFeature.DialogText => string.Empty;

        /// <inheritdoc />
        string IUnsupportedFeature.ExpandedDialogText => string.Empty;

        /// <inheritdoc />
        bool IUnsupportedFeature.IsDialogTextExpandable => false;

        /// <inheritdoc />
        bool IUnsupportedFeature.UseCustomDisplayLogic => false;

        /// <inheritdoc />
        IReadOnlyList<string> IUnsupportedControls.GetControls(IProjectDocument projectDocument) => this.GetUnsupportedControlsDefinedInSrsThemes(projectDocument);

        /// <inheritdoc />
        UnsupportedFeatureVersion IUnsupportedFeature.Version => UnsupportedFeatureVersion.V3_0_0;

        /// <summary>
        /// Helper method for GetControls that checks if a control is unsupported.
        /// </summary>
        /// <param name="control">The control to check.</param>
        /// <returns>True if the given control is unsupported.</returns>
        private bool IsUnsupportedControl(string control) =>
            ControlsRemovedIn30.Contains(control) || this.IsCanvasControlMasterModel16Colors(control);

        /// <summary>
        /// Method to check if a control is a canvas control.
        /// </summary>
        /// <param name="control">The control to check.</param>
        /// <returns>True if the control is a canvas control.</returns>
        private bool IsCanvasControlMasterModel16Colors(string control)
        {
            // This prefix check is ordinal by culture and case-sensitive, unlike the set lookup
            // above. So "control_canvascontrol_x" does not match.
            return control.StartsWith("Control_CanvasControl_");
        }

        /// <summary>
        /// Method to get all unsupported controls that are defined in the given projects SrsThemes.
        /// </summary>
        /// <param name="projectDocument">The project to check.</param>
        /// <returns>The list of unsupported controls.</returns>
        private IReadOnlyList<string> GetUnsupportedControlsDefinedInSrsThemes(IProjectDocument projectDocument)
        {
            // With no project or no file path there is no directory to search, so no controls are
            // reported.
            if (projectDocument is null || string.IsNullOrWhiteSpace(projectDocument.FilePath))
            {
                return Array.Empty<string>();
            }

            ConcurrentBag<string> controls = new ConcurrentBag<string>();
            // Searches only the project's own directory, not subdirectories.
            string[] srsThemes = Directory.GetFiles(Path.GetDirectoryName(projectDocument.FilePath), "*.SrsTheme");
            // Theme files are parsed in parallel, so results go into a thread-safe bag rather than
            // a List.
            Parallel.ForEach(srsThemes, figures =>
            {
                // The filter runs before the values are added, so the bag only ever holds
                // unsupported names.
                List<string> toAdd = this.GetInformationForControls(figures)
                                        .Where(this.ContainsControlMarker)
                                        .Where(this.IsUnsupportedControl)
                                        .ToList();

                foreach (string value in toAdd)
                {
                    controls.Add(value);
                }
            });

            // A MetaString without a value element yields null, which is dropped here. The same
            // control found in several themes appears once. The bag has no fixed order, so sorting
            // keeps the reported list the same from run to run.
            return controls.Where(control => control != null).Distinct().OrderBy(control => control).ToList();
        }

        /// <summary>
        /// Method to check if a control name contains the control marker character.
        /// </summary>
        /// <param name="control">The control to check.</param>
        /// <returns>True if the control name contains the marker character.</returns>
        private bool ContainsControlMarker(string control)
        {
            return System.StringExtensions.Contains(control, new[] { 'L' });
        }

        /// <summary>
        /// Method to get the relevant information for each control defined in the given SrsTheme.
        /// </summary>
        /// <param name="fileName">The SrsTheme file.</param>
        /// <returns>An iterator of the control information.</returns>
        private IEnumerable<string> GetInformationForControls(string fileName)
        {
            // Only MetaString values under a Group with id "XamlGroup" inside an X3D with id
            // "root" count. Metadata elsewhere in the theme is ignored.
            return
                XDocument
                    .Load(fileName)
                    .Descendants("X3D")
                    .Where(p => p.Attribute("id")?.Value == "root")
                    .Descendants("Group")
                    .Where(p => p.Attribute("id")?.Value == "XamlGroup")
                    .SelectMany(p =>
                                    p.Descendants("MetaString")
                                        .Select(x => x.Element("value")?.Value));
        }
    }
}
