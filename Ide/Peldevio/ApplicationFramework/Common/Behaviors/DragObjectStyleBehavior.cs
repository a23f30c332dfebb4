/*
 * Adds drag support for object styles on top of DragSourceBehavior. GetSourceOfSourceType finds
 * the templated ancestor that carries an ObjectStyle. TrySetToolboxItem decides from the toolbox
 * manager's current selection whether a drag may start. ActivateTool copies that ObjectStyle's
 * style and file path into the item.
 */
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
	///<summary>
	/// This behavior extends DragSourceBehavior to support ObjectStyles
	///</summary>
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Peldevio.ApplicationFramework.Common.Toolbox;
    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Api.Service;


    public class DragObjectStyleBehavior : DragSourceBehavior
    {
        /// <summary>
        /// Walks up the TemplatedParent chain one level per recursive call. It stops at the first
        /// element whose DataContext is an ObjectStyle and whose type is not exactly
        /// ContentPresenter. It returns null when the chain ends before such an element is found.
        /// </summary>
        protected override FrameworkElement GetSourceOfSourceType(FrameworkElement frameworkElement)
        {
            var parentElement = frameworkElement.TemplatedParent as FrameworkElement;
            if (parentElement == null)
            {
                return null;
            }

            var sourceOfSourceType = parentElement as FrameworkElement;
            if (sourceOfSourceType.DataContext is ObjectStyle && sourceOfSourceType.GetType() != typeof(ContentPresenter))
            {
                return sourceOfSourceType;
            }

            return GetSourceOfSourceType(sourceOfSourceType);
        }

        protected override bool TrySetToolboxItem()
        {
            var toolboxManager = ServiceContainerCF.GetServiceSafe<IToolboxManagerService>();
            if (toolboxManager == null)
                return false;
            ToolboxItem = toolboxManager.SelectedToolboxItem as PeldevioToolboxItem;
            if (ToolboxItem == null)
            {
                return false;
            }

            // A missing service or a selection that is not a PeldevioToolboxItem already gave
            // false. Here the selection's TypeName is compared with the name derived from
            // ObjectStyleCategory, so a category entry gives false.
            return ToolboxItem.TypeName != typeof(ObjectStyleCategory).AssemblyQualifiedName.TypeNameFromAssemblyFullName();
        }

        protected override void ActivateTool(System.Drawing.Design.ToolboxItem toolboxItem)
        {
            base.ActivateTool(toolboxItem);
            var controlToolboxItem = ToolboxItem as ControlToolboxItem;
            // Only a ControlToolboxItem whose associated element holds an ObjectStyle gets the
            // style; any other item keeps just the base activation.
            if (controlToolboxItem == null) return;
            var objectStyle = AssociatedObject.DataContext as ObjectStyle;
            if (objectStyle == null) return;
            controlToolboxItem.Style = objectStyle.Style;
            controlToolboxItem.StyleName = objectStyle.FilePath;
        }
    }
}
