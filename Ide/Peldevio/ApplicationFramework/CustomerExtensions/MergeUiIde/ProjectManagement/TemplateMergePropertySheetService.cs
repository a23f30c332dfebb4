/*
 * Picks the default page for the project settings property sheet: projects with a non-empty
 * template project GUID get the template selection page, and all other projects get the display
 * panel page.
 */
using System;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.PropertySheet.Views;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.PropertySheet;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    /// <summary> For projects that were imported as template projects display the template selection tab. </summary>
    public sealed class TemplateMergePropertySheetService
        : PropertySheetService
    {
        /// <inherits-doc />
        protected override Type GetTypeForProjectSettingsDefaultPropertyPage(IProject project)
        {
            // Guid.Empty is treated as "no template"; any other GUID selects the template page,
            // with no check that a matching template project exists.
            if (project.TemplateProjectGuid != Guid.Empty)
                return typeof(TemplateProjectSelectionPropertyPage);
            return typeof (DisplayPanelPropertyPageView);
        }
    }
}
