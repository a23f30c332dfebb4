/*
 * Lets toolbox item commands be dragged as toolbox items through DragSourceBehavior. The source
 * element is found by walking templated parents. The command's item is marked as selected in the
 * toolbox service and then checked before a drag is allowed.
 */
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
	///<summary>
	/// This behavior extends DragSourceBehavior to support ToolboxItemCommands
	///</summary>
    using System;
    using System.Windows;
    using System.Drawing.Design;
    using System.Windows.Controls;
    using Peldevio.ApplicationFramework.Common.Toolbox;
    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Api.Service;
    using Core.Api.Utilities;


    public class DragToolboxItemCommandBehavior : DragSourceBehavior
    {
        /// <summary>
        /// Resolved lazily; the default constructor takes it from ServiceContainerCF, and its Value
        /// is first read in TrySetToolboxItem.
        /// </summary>
        private readonly ILazy<IToolboxService> toolboxService;


        public DragToolboxItemCommandBehavior() : this(ServiceContainerCF.GetServiceLazy<IToolboxService>())
        {
        }

        private DragToolboxItemCommandBehavior(ILazy<IToolboxService> toolboxService)
        {
            this.toolboxService = toolboxService;
        }

        /// <summary>
        /// Returns the nearest templated ancestor whose DataContext is an IToolboxItemCommand and
        /// whose runtime type equals SourceType exactly, so subclasses of SourceType do not match.
        /// It returns null when no ancestor matches.
        /// </summary>
        protected override FrameworkElement GetSourceOfSourceType(FrameworkElement frameworkElement)
        {
            var parentElement = frameworkElement.TemplatedParent as FrameworkElement;
            if (parentElement == null)
            {
                return null;
            }

            var sourceOfSourceType = parentElement as FrameworkElement;
            if (sourceOfSourceType.DataContext is IToolboxItemCommand && sourceOfSourceType.GetType() == SourceType)
            {
                return sourceOfSourceType;
            }

            return GetSourceOfSourceType(sourceOfSourceType);
        }

        protected override bool TrySetToolboxItem()
        {
            var toolboxItemCommand = Source.DataContext as IToolboxItemCommand;
            if(toolboxItemCommand == null) return false;
            ToolboxItem = toolboxItemCommand.ToolboxItem as PeldevioToolboxItem;
            if (ToolboxItem == null)
            {
                return false;
            }
            // Selection happens before the category test, so a category entry is still selected in
            // the toolbox service even though false is returned.
            toolboxService.Value.SetSelectedToolboxItem(ToolboxItem);
            return ToolboxItem.TypeName != typeof(ToolboxCommandCategory).AssemblyQualifiedName.TypeNameFromAssemblyFullName();
        }
    }
}
