/*
 * Records undo entries for property changes on a screen designer's elements, targeting either the
 * root designer's current selection or one given element. Each interface method forwards to a
 * protected virtual overload, so subclasses can change the behavior. The overload with dependent
 * properties opens a parent undo and registers one UndoProperty for the main property and one for
 * each dependent property, all with the same elements and description. It then closes the parent.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.UndoManager
{
    public class ScreenUndoService : UndoService, IScreenUndoService
    {
        readonly IPeldevioDesignerHost m_DesignerHost;

        public ScreenUndoService(IPeldevioDesignerHost designerHost)
        {
            m_DesignerHost = designerHost;
        }

        /// <summary>
        /// Hard cast: the host's root designer must implement IScreenRootDesigner, or every
        /// selection-based overload throws InvalidCastException.
        /// </summary>
        IScreenRootDesigner ScreenRootDesigner
        {
            get { return (IScreenRootDesigner) m_DesignerHost.RootDesigner; }
        }

        protected virtual void CreatePropertyUndoUnit(string propertyName)
        {
            new UndoProperty(ScreenRootDesigner.SelectedElements, propertyName, m_DesignerHost).Register();
        }

        protected virtual void CreatePropertyUndoUnit(string propertyName, string description)
        {
            new UndoProperty(ScreenRootDesigner.SelectedElements, propertyName, m_DesignerHost, description).Register();
        }

        /// <summary>
        /// Wraps the single element in a one-item list so the same UndoProperty constructor serves
        /// both selection-based and element-based undo.
        /// </summary>
        protected virtual void CreatePropertyUndoUnit(FrameworkElement element, string propertyName, string description)
        {
            new UndoProperty(new List<FrameworkElement> { element }, propertyName, m_DesignerHost, description).Register();
        }

        protected virtual void CreatePropertyUndoUnit(string propertyName, IList<string> dependentProperties, string description)
        {
            // Null or empty dependents skip grouping and use the plain overload, which passes the
            // description unchanged, even if it is empty.
            if (dependentProperties == null || dependentProperties.Count == 0)
            {
                CreatePropertyUndoUnit(propertyName, description);
                return;
            }
            // Only the grouped path falls back to the property name; for example, "Width" becomes
            // the description of the parent and of every child unit.
            if (string.IsNullOrEmpty(description))
                description = propertyName;
            var parentUndoUnit = OpenParentUndo(description);
            // Read once so the main unit and the dependent units capture the same set of elements.
            var selectedElements = ScreenRootDesigner.SelectedElements;
            var undoUnit = new UndoProperty(selectedElements, propertyName, m_DesignerHost, description);
            RegisterUndoUnit(undoUnit);
            foreach (var dependentProperty in dependentProperties)
            {
                var subundo = new UndoProperty(selectedElements, dependentProperty, m_DesignerHost, description);
                RegisterUndoUnit(subundo);
            }
            CloseParentUndo(parentUndoUnit);
        }

        #region IScreenUndoService Members

        [DebuggerStepThrough]
        void IScreenUndoService.CreatePropertyUndoUnit(string propertyName)
        {
            CreatePropertyUndoUnit(propertyName);
        }

        [DebuggerStepThrough]
        void IScreenUndoService.CreatePropertyUndoUnit(string propertyName, string description)
        {
            CreatePropertyUndoUnit(propertyName, description);
        }

        [DebuggerStepThrough]
        void IScreenUndoService.CreatePropertyUndoUnit(string propertyName, IList<string> dependentProperties,
                                                               string description)
        {
            CreatePropertyUndoUnit(propertyName, dependentProperties, description);
        }

        [DebuggerStepThrough]
        void IScreenUndoService.CreatePropertyUndoUnit(FrameworkElement element, string propertyName, string description)
        {
            CreatePropertyUndoUnit(element, propertyName, description);
        }

        #endregion
    }
}
