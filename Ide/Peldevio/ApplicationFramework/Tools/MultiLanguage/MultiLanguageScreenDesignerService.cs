/*
 * Keeps the multilanguage resource bindings of a WPF screen designer in step with the elements on
 * the design surface. Initialize hooks element add and remove notifications right away if the host
 * view is loaded, or defers that hookup until the view finishes loading. HookupEvents subscribes
 * to binding added and removed broker events and to renames. Added elements are bound recursively,
 * removed elements have their resource items deleted by screen and element name, and renames
 * update the stored items. Broker subscriptions are held as IDisposable fields and released in
 * UnhookEvents and Dispose.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.Event;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// Multilanguage service for WPF screen designer
    /// </summary>
    public class MultiLanguageScreenDesignerService : MultiLanguageDesignerService
    {
        /// <summary>
        /// Handles returned by the event broker; disposing one ends that subscription. Visual and
        /// non-visual binding events are subscribed separately, so there are four handles.
        /// </summary>
        private IDisposable m_EventSubscriber;
        private IDisposable m_AddNonVisualEventSubscriber;
        private IDisposable m_RemoveBindingSubscriber;
        private IDisposable m_RemoveNonVisualBindingSubscriber;

        public MultiLanguageScreenDesignerService(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        /// <summary>
        /// Looked up from the designer host on every access rather than cached; the as cast yields
        /// null when the host's root designer is not a screen root designer.
        /// </summary>
        private IScreenRootDesigner RootDesigner
        {
            get
            {
                var host = (Core.Component.Api.Design.IPeldevioDesignerHost)ServiceProvider.GetService(typeof(Core.Component.Api.Design.IPeldevioDesignerHost));
                return host.RootDesigner as IScreenRootDesigner;
            }
        }

        
        private IScreenDesignerView ScreenView => RootDesigner.DefaultView;

        /// <summary>
        /// When the view is not yet loaded, element change hooks are left to OnViewLoadComplete;
        /// otherwise they are attached here, before base.Initialize runs.
        /// </summary>
        protected override void Initialize()
        {
            if (RootDesigner.DesignerHost.IsViewLoaded == false)
                HookupViewLoadCompleteEvent();
            else
                HookupElementChangeEvent();

            base.Initialize();
        }

        protected override void HookupEvents()
        {
            HookupEventSubscribers();
            HookupRenameEvent();
        }

        /// <summary>
        /// Visual and non-visual variants share one handler each, so a binding change on either
        /// kind revalidates the same target property.
        /// </summary>
        private void HookupEventSubscribers()
        {
            m_EventSubscriber = m_EventBrokerService.Value.Subscribe<BindingAddedEvent, BindingEventArgs>(OnBindingAdded);
            m_AddNonVisualEventSubscriber = m_EventBrokerService.Value.Subscribe<BindingAddedOnNonVisualEvent, BindingEventArgs>(OnBindingAdded);
            m_RemoveBindingSubscriber = m_EventBrokerService.Value.Subscribe<BindingRemovedEvent, BindingEventArgs>(OnBindingRemoved);
            m_RemoveNonVisualBindingSubscriber = m_EventBrokerService.Value.Subscribe<BindingRemovedOnNonVisualEvent, BindingEventArgs>(OnBindingRemoved);
        }

        private void HookupElementChangeEvent()
        {
            var elementChangedService = GetService<IElementChangeService>();
            elementChangedService.ElementAdded += OnElementAdded;
            elementChangedService.ElementRemoved += OnElementRemoved;
        }

        /// <summary>
        /// When the provider has no INameService, renames are simply not tracked.
        /// </summary>
        private void HookupRenameEvent()
        {
            var nameService = ServiceProvider.GetService(typeof(INameService)) as INameService;
            if (nameService != null)
                nameService.AfterRename += OnChildItemRenamed;
        }

        private void HookupViewLoadCompleteEvent()
        {
            RootDesigner.DesignerHost.LoadViewComplete += OnViewLoadComplete;
        }
        
        protected override void UnhookEvents()
        {
            UnhookElementChangeEvent();
            UnhookEventSubscribers();
            UnhookRenameEvent();
        }

        /// <summary>
        /// The null check lets unhooking proceed even when the element change service is no longer
        /// available.
        /// </summary>
        private void UnhookElementChangeEvent()
        {
            var elementChangedService = GetService<IElementChangeService>();
            if (elementChangedService != null)
            {
                elementChangedService.ElementAdded -= OnElementAdded;
                elementChangedService.ElementRemoved -= OnElementRemoved;
            }
        }

        private void UnhookRenameEvent()
        {
            var nameService = ServiceProvider.GetService(typeof(INameService)) as INameService;
            if (nameService != null)
                nameService.AfterRename -= OnChildItemRenamed;
        }

        private void UnhookViewLoadCompleteEvent()
        {
            RootDesigner.DesignerHost.LoadViewComplete -= OnViewLoadComplete;
        }

        /// <summary>
        /// The null-conditional calls let this run even if HookupEventSubscribers never ran.
        /// </summary>
        private void UnhookEventSubscribers()
        {
            m_EventSubscriber?.Dispose();
            m_AddNonVisualEventSubscriber?.Dispose();
            m_RemoveBindingSubscriber?.Dispose();
            m_RemoveNonVisualBindingSubscriber?.Dispose();
        }

        /// <summary>
        /// Only the top-level RootDesigner.Elements are passed here; BindElement walks each one's
        /// descendants itself.
        /// </summary>
        protected override void CreateBindings()
        {
            foreach (var element in RootDesigner.Elements)
                BindElement(element);
        }

        protected override bool ResourcedObjectExist(string objectName)
        {
            return RootDesigner.FindElementByName(objectName) != null;
        }

        /// <summary>
        /// Set only on the disposing path, after the subscriptions are released.
        /// </summary>
        private bool m_IsDisposed = false;

        /// <summary>
        /// A second call with disposing true returns at the flag check before touching the
        /// subscriptions or base.Dispose; a call with disposing false still reaches base.Dispose
        /// each time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_IsDisposed)
                return;

            if (disposing)
            {
                m_EventSubscriber.Dispose();
                m_AddNonVisualEventSubscriber.Dispose();
                m_RemoveBindingSubscriber.Dispose();
                m_RemoveNonVisualBindingSubscriber.Dispose();
                m_IsDisposed = true;
                GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
        }

     
        #region Events
        /// <summary>
        /// Runs once per hookup: it attaches the element change handlers and then detaches itself
        /// from LoadViewComplete.
        /// </summary>
        private void OnViewLoadComplete(object sender, EventArgs e)
        {
            HookupElementChangeEvent();
            UnhookViewLoadCompleteEvent();
        }

        /// <summary>
        /// Both the added and the removed handler do the same work, revalidating the binding on the
        /// event's target object and property.
        /// </summary>
        private void OnBindingAdded(BindingEventArgs e)
        {
            MultiLanguagePropertyBinder.ValidateBinding(e.TargetObject, e.TargetProperty);
        }

        private void OnBindingRemoved(BindingEventArgs e)
        {
            MultiLanguagePropertyBinder.ValidateBinding(e.TargetObject, e.TargetProperty);
        }

        /// <summary>
        /// Renaming the screen project item itself updates the resource items of every element
        /// tree; renaming a FrameworkElement updates only that element's items. Any other sender is
        /// ignored.
        /// </summary>
        private void OnChildItemRenamed(object sender, RenameEventArgs e)
        {
            if (e.Sender is IScreenDesignerProjectItem)
                UpdateResourceItems(e.OldName);
            else
            {
                if (e.Sender is System.Windows.FrameworkElement element)
                    UpdateResourceItems(element, e.OldName);
            }
        }

        /// <summary>
        /// Each FrameworkElement in the removed subtree has its resource items removed, keyed by
        /// the screen name from the event and the element's own Name.
        /// </summary>
        private void OnElementRemoved(object sender, ElementEventArgs e)
        {
            ElementHelper.PerformActionRecursively(e.Element, o =>
            {
                var element = o as System.Windows.FrameworkElement;
                if (element == null)
                    return;

                RemoveResourceItems(e.ScreenName, element.Name);
            });
        }

        /// <summary>
        /// Only the added root is type-checked here; additions while ScreenView.IsLoading is true
        /// are ignored, and BindElement handles the descendants.
        /// </summary>
        private void OnElementAdded(object sender, ElementEventArgs e)
        {
            var element = e.Element as System.Windows.FrameworkElement;
            if (element == null)
                return;

            if (ScreenView.IsLoading)
                return;

            BindElement(element);
        }
        #endregion

        /// <summary>
        /// Visits every element tree under the root designer and hands the given text to each
        /// FrameworkElement as the new-text argument.
        /// </summary>
        private void UpdateResourceItems(string newTextValue)
        {
            foreach (var element in RootDesigner.Elements)
            {
                ElementHelper.PerformActionRecursively(element,
                    o => UpdateElementResourceItems(o, newTextValue));
            }
        }

        /// <summary>
        /// Passes an empty string as the second argument and the old name as the third, the reverse
        /// of the arrangement in UpdateElementResourceItems.
        /// </summary>
        private void UpdateResourceItems(System.Windows.FrameworkElement element, string oldName)
        {
            MultiLanguagePropertyBinder.UpdateResourceItems(element, string.Empty, oldName);
        }

        private void UpdateElementResourceItems(System.Windows.DependencyObject sender, string newTextValue)
        {
            System.Windows.FrameworkElement element = sender as System.Windows.FrameworkElement;
            if (element == null)
                return;

            MultiLanguagePropertyBinder.UpdateResourceItems(element, newTextValue, string.Empty);
        }


        #region Binding
        /// <summary>
        /// An element is bound only if it is a FrameworkElement with a non-empty Name that the root
        /// designer can find. For example, in a named Grid holding an unnamed TextBlock, only the
        /// Grid is bound.
        /// </summary>
        private void BindElement(System.Windows.FrameworkElement element)
        {
            ElementHelper.PerformActionRecursively(element, o =>
            {
                var frameworkElement = o as System.Windows.FrameworkElement;
                if (frameworkElement == null)
                    return;

                // Unnamed elements are skipped, because ResourcedObjectExist looks elements up by
                // name.
                if (string.IsNullOrEmpty(frameworkElement.Name))
                    return;

                if (!ResourcedObjectExist(frameworkElement.Name))
                    return;

                MultiLanguagePropertyBinder.Bind(frameworkElement, null, true);
            });
        }
        #endregion
    }
}
