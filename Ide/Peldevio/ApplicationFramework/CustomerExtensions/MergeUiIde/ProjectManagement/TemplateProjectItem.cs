using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    /// <summary>
    ///     The ITargetItem used when creating a project with a template project.
    /// </summary>
    public class TemplateProjectItem : ITargetItem
    {
        #region Properties

        /// <summary>
        /// The name of the ITargetItem.
        /// </summary>
        public string Name
        {
            // The display name comes from the localized resource texts.
            get { return MergeUiTextsIde.ImportLocationScene_TemplateProjectItemName; }
        }

        /// <summary>
        /// A template project stands for no terminal.
        /// </summary>
        public ITerminal Terminal
        {
            get { return null; }
        }

        #endregion
    }
}
