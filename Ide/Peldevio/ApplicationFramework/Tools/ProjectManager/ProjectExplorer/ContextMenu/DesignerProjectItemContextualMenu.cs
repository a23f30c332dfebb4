/*
 * Builds the project explorer's right-click command list for a designer item. Init returns at once
 * for items that are not designers. Otherwise it uses a MenuCommandBuilder to add Show, then
 * Rename, Add and Import only when the designer type does not allow multiple instances, then
 * Delete when the item is deletable. The class is itself the list of commands and Init appends to
 * it, so calling Init twice adds every entry twice. Each command property returns a new
 * DelegateCommand whose enablement comes from the virtual Can* hooks, which subclasses, like Init,
 * may override.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;

using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Extensions;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;

using Core.Api.Service;
using Core.Api.Feature;

using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.ContextMenu;


using Core.Api.Utilities;

using ApplicationCommands = Peldevio.ApplicationFramework.Common.Commands.ApplicationCommands;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.ContextMenu
{
    /// <summary>
    /// A contextual menu common to all designers.
    /// </summary>
    public class DesignerProjectItemContextualMenu : List<IMenuCommand>, IDesignerContextualMenu
    {
        #region Fields

        /// <summary>
        /// Stays null until the TypeListService property first resolves and caches it; the same
        /// pattern applies to globalCommandService.
        /// </summary>
        private ITypeListService typeListService;
        private IGlobalCommandService globalCommandService;
        private readonly LocalizationHelper localizationHelper;
        /// <summary>
        /// Lazy, so the feature-security service is only resolved when Init checks whether designer
        /// import is activated.
        /// </summary>
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;

        #endregion Fields

        /// <summary>
        /// Resolves the feature-security service from the global container; the other constructor
        /// lets a caller supply it instead.
        /// </summary>
        public DesignerProjectItemContextualMenu() : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        public DesignerProjectItemContextualMenu(
            ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde
        )
        {
            this.featureSecurityServiceIde = featureSecurityServiceIde;
            localizationHelper = new LocalizationHelper();
        }

        /// <summary>
        /// Subclasses can return false to drop the Add entry without changing anything else in
        /// Init.
        /// </summary>
        protected virtual bool AddDesignerCommandIsEnabled
        {
            get { return true; }
        }

        #region Properties

        /// <summary>
        /// Provides access to the <see cref="IGlobalCommandService"/>.
        /// </summary>
        private IGlobalCommandService GlobalCommandService
        {
            get { return globalCommandService ?? (globalCommandService = ServiceContainerCF.GetService<IGlobalCommandService>()); }
        }
        /// <summary>
        /// Provides access to the <see cref="ITypeListService"/>.
        /// </summary>
        private ITypeListService TypeListService
        {
            get { return typeListService ?? (typeListService = ServiceContainerCF.GetService<ITypeListService>()); }
        }

        #endregion Properties

        /// <summary>
        /// Init uses this to decide whether the Delete entry appears at all; whether that entry is
        /// enabled comes separately from CanDelete.
        /// </summary>
        protected virtual bool DesignerIsDeletable(IDesignerProjectItem designerProjectItem)
        {
            return designerProjectItem.IsDeletable;
        }

        /// <summary>
        /// Reads the Scriptable flag from the metadata the type-list service holds for the given
        /// designer type.
        /// </summary>
        protected virtual bool DesignerIsScriptable(Type designerType)
        {
            var designerInfo = TypeListService.GetDesignerInfo(designerType);
            return designerInfo.Metadata.Scriptable;
        }

        public virtual void Init(IProjectItem projectItem)
        {
            var designerProjectItem = projectItem as IDesignerProjectItem;

            // Items that are not designers get no entries, so the list stays empty.
            if (designerProjectItem == null)
                return;

            // Entries are collected here and appended to this list together at the end of Init.
            var commandBuilder = new MenuCommandBuilder(projectItem);

            commandBuilder.CreateMenuItem(TextsIde.DesignerProjectItem_Show, ShowCommand);

            // For example, a designer type that supports several instances gets only Show and, if
            // deletable, Delete.
            if (!TypeListService.IsMultipleInstancesSupported(designerProjectItem.DesignerType))
            {
                var friendlyDesignerName = DesignerMetadata.GetFunctionDisplayNameFromType(designerProjectItem.DesignerType);


                // A disabled designer gets no Rename entry; CanRename applies the same IsEnabled
                // test to the command itself.
                if (designerProjectItem.IsEnabled)
                    commandBuilder.CreateMenuItem(TextsIde.DesignerProjectItem_Rename, RenameCommand);

                if (AddDesignerCommandIsEnabled)
                    commandBuilder.CreateMenuItem(string.Format(TextsIde.DesignerProjectItem_Add, friendlyDesignerName), AddCommand);

                // Import is offered only while the ImportDesignersFeature is activated.
                if (featureSecurityServiceIde.Value.IsActivated<ImportDesignersFeature>())
                    commandBuilder.CreateMenuItem(TextsIde.DesignerProjectItem_Import, ImportCommand);
            }

            if (DesignerIsDeletable(designerProjectItem))
                commandBuilder.CreateMenuItem(TextsIde.DesignerProjectItem_Delete, DeleteCommand);

            AddRange(commandBuilder.Commands);
        }

        /// <summary>
        /// Show is always enabled here; subclasses may override this.
        /// </summary>
        protected virtual bool CanShow(IProjectItem projectItem)
        {
            return true;
        }

        /// <summary>
        /// Items that are not designers may always be renamed; designer items only while enabled.
        /// </summary>
        protected virtual bool CanRename(IProjectItem projectItem)
        {
            if (projectItem is Interfaces.IDesignerProjectItem)
                return (projectItem as Interfaces.IDesignerProjectItem).IsEnabled;
            return true;
        }

        protected virtual bool CanDelete(IProjectItem projectItem)
        {
            if (projectItem is Interfaces.IDesignerProjectItem)
                return (projectItem as Interfaces.IDesignerProjectItem).IsDeletable;
            return true;
        }

        #region Commands

        /// <summary>
        /// Returns a <see cref="ICommand"/> for showing the designer.
        /// </summary>
        public ICommand ShowCommand
        {
            // Each get returns a new command; the lambda receives the clicked project item as its
            // parameter.
            get { return new DelegateCommand<IProjectItem>(projectItem => projectItem.Show(), CanShow); }
        }

        /// <summary>
        /// Returns a <see cref="ICommand"/> for renaming a designer.
        /// </summary>
        public ICommand RenameCommand
        {
            // Renaming goes through the name service, starting from the item's current name.
            get { return new DelegateCommand<IProjectItem>(projectItem => ServiceContainerCF.GetService<INameService>().RenameObjectWithMessageBox(projectItem, projectItem.Name), CanRename); }
        }

        /// <summary>
        /// Returns a <see cref="ICommand"/> for adding a designer.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new DelegateCommand<IProjectItem>((projectItem) =>
                {
                    // Parameters that are not designer items are ignored; with no CanExecute
                    // predicate, the command is always enabled.
                    if (!(projectItem is IDesignerProjectItem designerProjectItem)) return;
                    GlobalCommandService.Execute(ApplicationCommands.AddDesigner, designerProjectItem.DesignerType);
                });
            }
        }

        /// <summary>
        /// Returns a <see cref="ICommand"/> for importing a file into the project.
        /// </summary>
        public ICommand ImportCommand
        {
            // Takes no parameter, so the import does not depend on which item was clicked.
            get { return new DelegateCommand(() => ServiceContainerCF.GetService<IProjectManager>().ImportFile()); }
        }

        /// <summary>
        /// Returns a <see cref="ICommand" /> for deleting a designer.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return new DelegateCommand<IProjectItem>(
                    projectItem =>
                    {
                        // The global DeleteDesigner command is asked first, so deletion is skipped
                        // silently when it refuses this name.
                        if (!GlobalCommandService.CanExecute(ApplicationCommands.DeleteDesigner, projectItem.Name)) return;
                        GlobalCommandService.Execute(ApplicationCommands.DeleteDesigner, projectItem.Name);
                    }
                    , CanDelete);
            }
        }

        #endregion Commands

        /// <summary>
        /// Forwards to the virtual Init so overrides also run when the menu is initialised through
        /// the interface.
        /// </summary>
        void IDesignerContextualMenu.Init(IProjectItem projectItem)
        {
            Init(projectItem);
        }
    }
}
