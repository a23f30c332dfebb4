using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides a set of static properties. These properties are used by the runtime.
    /// </summary>
    public static class ActionProperties
    {
        /// <summary>
        /// Gets the actions associated with this dependency object.
        /// </summary>
        /// <param name="dependencyObject">Dependency object</param>
        /// <returns>Action list</returns>
        [Category("PropertyCategory_Actions")]
        [DisplayName("Property_Actions")]
        [Description("The actions connected to this dependency object.")]
        [PeldevioPropertyEditorAttribute("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.ActionPropertyPageEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public static ActionList GetActions(DependencyObject dependencyObject)
        {
            // The value is read on the object's dispatcher thread; from another thread the call is
            // marshalled back there synchronously and blocks until it returns.
            if (!dependencyObject.Dispatcher.CheckAccess())
                return dependencyObject.Dispatcher.Invoke(DispatcherPriority.Normal, new Func<DependencyObject, ActionList>(GetActions), dependencyObject) as ActionList;
            else
                return dependencyObject.GetValue(ActionsProperty) as ActionList;
        }

        /// <summary>
        /// Sets the actions associated with this dependency object.
        /// </summary>
        /// <param name="dependencyObject">Dependency object</param>
        /// <param name="value">Action list</param>
        public static void SetActions(DependencyObject dependencyObject, ActionList value)
        {
            // Writes from another thread are also marshalled synchronously, so the value is set
            // once this method returns.
            if (!dependencyObject.Dispatcher.CheckAccess())
                dependencyObject.Dispatcher.Invoke(DispatcherPriority.Normal, new Action<DependencyObject, ActionList>(SetActions), dependencyObject, value);
            else
                dependencyObject.SetValue(ActionsProperty, value);
        }

        // Using a DependencyProperty as the backing store for Actions.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ActionsProperty =
            DependencyProperty.RegisterAttached("Actions", typeof(ActionList), typeof(ActionProperties), new PropertyMetadata(null));
    }
}
