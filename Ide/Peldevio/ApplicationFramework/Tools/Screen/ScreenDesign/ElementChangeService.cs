using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    /// <summary>
    /// Notifies consumers that an element or its parent in the scene has changed.
    /// </summary>
    public class ElementChangeService : IElementChangeService, IElementChangeNotificationService
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.ElementChangeService" /> class.
        /// </summary>
        /// <param name="designerHost">The designer host.</param>
        public ElementChangeService(IPeldevioDesignerHost designerHost)
        {
            _designerHost = designerHost;
        }

        #endregion Constructors

        #region  Private Members

        /// <summary>
        /// Gets the name of the scene.
        /// </summary>
        private string SceneName
        {
            // The name is read on each event, so it requires the root component and its Site to
            // exist when the event is raised.
            get { return _designerHost.RootComponent.Site.Name; }
        }

        #endregion Private Members

        #region IElementChangeNotificationService Members

        /// <summary>
        /// This will notify interested parties that an element is added.
        /// </summary>
        /// <param name="element">The element that raised the event.</param>
        private void OnElementAdded(UIElement element)
        {
            // Returns without doing anything when there are no subscribers, so SceneName is never
            // read in that case.
            if (ElementAdded == null)
                return;

            ElementAdded(this, new ElementEventArgs(element, SceneName));
        }

        /// <summary>
        /// This will notify interested parties that an element is removed.
        /// </summary>
        /// <param name="element">The element that raised the event.</param>
        private void OnElementRemoved(UIElement element)
        {
            if (ElementRemoved == null)
                return;

            ElementRemoved(this, new ElementEventArgs(element, SceneName));
        }

        /// <summary>
        /// This will notify interested parties that an element's properties are changed.
        /// </summary>
        /// <param name="component">The element that raised the event.</param>
        /// <param name="propertyName">The names of changed properties.</param>
        private void OnElementChanged(object component, string propertyName)
        {
            if (ElementChanged == null)
                return;

            // Unlike the other events, the sender here is the changed component, not the service,
            // and no scene name is passed.
            ElementChanged(component, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// This will notify interested parties that an element's parent is changed.
        /// </summary>
        /// <param name="element">The element that raised the event.</param>
        private void OnParentChanged(UIElement element)
        {
            if (ParentChanged == null)
                return;

            ParentChanged(this, new ElementEventArgs(element, SceneName));
        }

        #endregion IElementChangeNotificationService Members

        #region IElementChangeService Members

        /// <summary>
        /// This occurs when the specified component is added to the scene.
        /// </summary>
        protected virtual event EventHandler<ElementEventArgs> ElementAdded;

        /// <summary>
        /// This occurs when the specified component is removed from the scene.
        /// </summary>
        protected virtual event EventHandler<ElementEventArgs> ElementRemoved;

        /// <summary>
        /// This occurs when the specified component's properties are changed.
        /// </summary>
        protected virtual event PropertyChangedEventHandler ElementChanged;

        /// <summary>
        /// This occurs when the parent of the specified component is changed.
        /// </summary>
        protected virtual event EventHandler<ElementEventArgs> ParentChanged;

        #endregion IElementChangeService Members

        #region Events Implement

        /// <summary>
        /// These explicit interface events forward to the protected virtual events, so a subclass
        /// that overrides those events also receives interface subscriptions.
        /// </summary>
        event EventHandler<ElementEventArgs> IElementChangeService.ElementAdded
        {
            add { ElementAdded += value; }
            remove { ElementAdded -= value; }
        }

        event EventHandler<ElementEventArgs> IElementChangeService.ElementRemoved
        {
            add { ElementRemoved += value; }
            remove { ElementRemoved -= value; }
        }

        event PropertyChangedEventHandler IElementChangeService.ElementChanged
        {
            add { ElementChanged += value; }
            remove { ElementChanged -= value; }
        }

        event EventHandler<ElementEventArgs> IElementChangeService.ParentChanged
        {
            add { ParentChanged += value; }
            remove { ParentChanged -= value; }
        }

        #endregion Events Implement

        #region IElementChangeNotificationService Members

        void IElementChangeNotificationService.NotifyElementAdded(UIElement element)
        {
            OnElementAdded(element);
        }

        void IElementChangeNotificationService.NotifyElementRemoved(UIElement element)
        {
            OnElementRemoved(element);
        }

        void IElementChangeNotificationService.NotifyElementChanged(UIElement element, string propertyName)
        {
            OnElementChanged(element, propertyName);
        }

        void IElementChangeNotificationService.NotifyParentChanged(UIElement element)
        {
            OnParentChanged(element);
        }

        #endregion IElementChangeNotificationService Members

        #region Fields

        /// <summary>
        /// The designer host.
        /// </summary>
        private readonly IPeldevioDesignerHost _designerHost;

        #endregion Fields
    }
}
