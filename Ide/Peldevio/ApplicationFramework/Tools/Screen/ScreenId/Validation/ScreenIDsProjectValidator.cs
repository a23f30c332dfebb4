/*
 * Checks during project validation that no screen ID is shared by more than one screen. The screen
 * ID XML file is loaded from the screen manager's fixed path, and its IDs are scanned for
 * duplicates. Each duplicate produces an error-list entry naming every screen that uses it.
 * Validation fails if any duplicate exists.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenId.Validation
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Core.Api.GlobalReference;
    using Core.Api.ProjectValidation;
    using Core.Api.Service;
    using Event;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

    [Export(typeof(IProjectValidator))]
    internal sealed class ScreenIDsProjectValidator : ProjectValidatorBase
    {
        /// <summary>
        /// Injected so the file source can be replaced; the parameterless constructor creates a
        /// default reader.
        /// </summary>
        private readonly ScreenIDXmlFileReader screenIdXmlFileReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenIDsProjectValidator"/> class.
        /// </summary>
        /// <param name="screenIdXmlFileReader">The screen ID file reader.</param>
        public ScreenIDsProjectValidator(ScreenIDXmlFileReader screenIdXmlFileReader)
        {
            this.screenIdXmlFileReader = screenIdXmlFileReader;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenIDsProjectValidator"/> class.
        /// </summary>
        public ScreenIDsProjectValidator()
            : this(new ScreenIDXmlFileReader())
        {
        }

        /// <inheritdoc/>
        public override bool Validate()
        {
            var screenIDXmlFile = this.screenIdXmlFileReader.Load(ScreenManagerIdeTool.PathToScreenIDsXmlFile);

            // ToArray materialises the duplicates once, so Any and Each do not rerun the query
            // over the file.
            var duplicateIDs = screenIDXmlFile.Select(screen => screen.ScreenId).FindDistinctDuplicates().ToArray();
            if (duplicateIDs.Any())
            {
                // All duplicates are reported before validation fails, not just the first one
                // found.
                duplicateIDs.Each(id => this.WriteErrorMessage(screenIDXmlFile, id));

                return false;
            }

            return true;
        }

        private void WriteErrorMessage(IEnumerable<ScreenIDInformation> screenIdFile, ushort screenId)
        {
            string message;
            // For example, if screens A, B and C share ID 5, their names are joined with
            // TextsIde.LastWordSeparator between each pair.
            var screenNames = string.Join(TextsIde.LastWordSeparator, screenIdFile.Where(info => info.ScreenId == screenId).Select(a => a.ScreenName));
            
            // The format receives the duplicated ID first and then the joined screen names.
            message = string.Format(TextsIde.DuplicateScreenIDFound, screenId, screenNames);

            // Errors go only to the error list; unlike the preload validator, nothing is written
            // to the output window.
            this.ErrorListService.AddNewCompilerError(message, false);
            return;
        }
    }
}
