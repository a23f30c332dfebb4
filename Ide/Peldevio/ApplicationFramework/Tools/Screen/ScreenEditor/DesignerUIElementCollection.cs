/*
 * Keeps the designer's child-element collection and, in design mode, listens to each added child
 * so that its changes are raised again through the collection's own PropertyChanged event. Add and
 * Insert hook the child's INotifyPropertyChanged event and register the child with a
 * dependency-property-change service that is fetched when first needed. Remove and Clear unhook
 * the child event before the base class drops the element. While HandlePropertyChanged is on, the
 * collection also listens to the service and passes on only changes for elements it currently
 * holds, on the logical parent's thread. Every passed-on change goes through one helper that
 * stores the subscribers and raises the event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api.Designer;
using log4net;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.Event;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    public class DesignerUIElementCollection : PeldevioUIElementCollection, INotifyPropertyChanged
    {
        #region Private fields
        /// <summary>
        /// Holds this collection's PropertyChanged subscribers and raises the event for it; both
        /// the child-event path and the service path end here.
        /// </summary>
        private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelpercf;
        private UIElement visualParent;
        /// <summary>
        /// Used only to check that a service notification arrives on the parent's dispatcher thread
        /// before it is passed on.
        /// </summary>
        private readonly FrameworkElement logicalparent;
        /// <summary>
        /// Backing field for the service, which is fetched when first needed; it stays null until a
        /// lookup returns a service.
        /// </summary>
        private IDependencyPropertyChangedService dependencyPropertyChangedService;
        /// <summary>
        /// Records whether the service handler is attached, so that the setter can skip a repeated
        /// attach or detach.
        /// </summary>
        private bool handlePropertyChanged;

        private static readonly ILog logger = LogManager.GetLogger(typeof(DesignerUIElementCollection));
        #endregion Private fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerUIElementCollection"/> class.
        /// </summary>
        /// <param name="visualParent">The visual parent.</param>
        /// <param name="logicalParent">The logical parent.</param>
        /// <param name="handlePropertyChanged">if set to <c>true</c> [handle property changed].</param>
        public DesignerUIElementCollection(UIElement visualParent, FrameworkElement logicalParent, bool handlePropertyChanged)
            : base(visualParent, logicalParent)
        {
            this.visualParent = visualParent;
            notifyPropertyChangedHelpercf = new NotifyPropertyChangedHelperCF(this);
            logicalparent = logicalParent;
            // This is set through the property, and last, after the helper exists: the field
            // starts false, so passing true attaches the service handler, while passing false hits
            // the equality check and does nothing.
            HandlePropertyChanged = handlePropertyChanged;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Get or sets if the property changed messages from childen objects should be handled.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HandlePropertyChanged
        {
            get { return handlePropertyChanged; }
            set
            {
                // The guard keeps the service subscription single; setting true twice would
                // otherwise add the same handler twice and raise each change twice.
                if (handlePropertyChanged == value)
                {
                    return;
                }

                handlePropertyChanged = value;

                if (handlePropertyChanged)
                {
                    AttachPropertyChanged();
                }
                else
                {
                    DetachPropertyChanged();
                }
            }
        }

        public IDependencyPropertyChangedService DependencyPropertyChangedService
        {
            get
            {
                // Only a non-null result is cached, so while the service is not available every
                // later access looks it up again.
                if (dependencyPropertyChangedService == null)
                {
                    dependencyPropertyChangedService = ServiceContainerCF.GetServiceSafe<IDependencyPropertyChangedService>();
                }

                return dependencyPropertyChangedService;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Adds the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        public override int Add(UIElement element)
        {
            // Callers get -1 when base.Add throws, and in that case no listener is attached to the
            // element.
            var addedElementIndex = -1;

            // 화면에 동일 이름을 가진 오브젝트가 2개 이상 있을 경우 예외 발생함. 처리가 안될 경우 Edit Screen 창이 열리지 않으므로 예외 처리 필요.
            try
            {
                addedElementIndex = base.Add(element);
            }
            catch (InvalidOperationException e)
            {
                logger.Error(string.Format(Properties.Resources.NameDuplicateError, element.GetType().FullName), e);
                return addedElementIndex;
            }

            // 이벤트 리스너 등록/해제
            AttachObjectEventListener(element);

            return addedElementIndex;
        }

        /// <summary>
        /// Inserts the specified element.
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="element">The element.</param>
        public override void Insert(int index, UIElement element)
        {
            // Listeners are attached only after base.Insert returns; unlike Add, an exception here
            // is not caught and propagates to the caller.
            base.Insert(index, element);

            // 이벤트 리스너 등록/해제
            AttachObjectEventListener(element);
        }
        #endregion Public Methods

        #region Private Methods

        private void RegisterObject(UIElement element)
        {
            // With no service the element is simply not registered; its own INotifyPropertyChanged
            // path still works.
            if (DependencyPropertyChangedService == null)
            {
                return;
            }

            DependencyPropertyChangedService.RegisterObject(element);
        }

        [DebuggerStepThrough]
        private void DependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Senders that are not UIElements are ignored, because membership in this collection
            // is checked by UIElement.
            var uiElement = sender as UIElement;
            if (uiElement == null)
            {
                return;
            }

            // Check if we are on the correct thread.
            if (logicalparent.CheckAccess() == false)
            {
                // A notification raised on another thread is dropped, not marshalled to the
                // parent's dispatcher.
                return;
            }

            // We only want to see this message for current objects.
            if (Contains(uiElement) == false)
            {
                // Changes for elements that are not in this collection at this moment are dropped
                // here.
                return;
            }

            // Only the property name is passed on, with the child element as the sender.
            FirePropertyChanged(uiElement, e.Property.Name);
        }

        private void AttachObjectEventListener(UIElement element)
        {
            // Outside design mode no handler is attached and nothing is registered with the
            // service.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            AttachPropertyChangedToElement(element);

            // 화면에 동적 추가한 element들에 대해 NotifiyPropertyChanged 함수 추가.
            RegisterObject(element);
        }

        private void DetachObjectEventListener(UIElement element)
        {
            // Detaching uses the same design-mode check as attaching, so the two sides stay
            // matched.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            DetachPropertyChangedFromElement(element);
        }

        private void DetachObjectEventListener(IEnumerable collection)
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // The foreach casts each item to UIElement, so an item of any other type would throw
            // InvalidCastException.
            foreach (UIElement element in collection)
            {
                DetachObjectEventListener(element);
            }
        }

        private void AttachPropertyChangedToElement(UIElement element)
        {
            // Elements without INotifyPropertyChanged are skipped here; their changes can still
            // arrive through the service path.
            var elementAsInotifyPropertyChanged = element as INotifyPropertyChanged;
            if (elementAsInotifyPropertyChanged != null)
            {
                elementAsInotifyPropertyChanged.PropertyChanged += OnElementPropertyChanged;
            }
        }

        private void DetachPropertyChangedFromElement(UIElement element)
        {
            var elementAsInotifyPropertyChanged = element as INotifyPropertyChanged;
            if (elementAsInotifyPropertyChanged != null)
            {
                // Removing a handler that was never added does nothing, so detaching an element
                // that was never hooked causes no harm.
                elementAsInotifyPropertyChanged.PropertyChanged -= OnElementPropertyChanged;
            }
        }

        private void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The child's event args are passed on unchanged, so subscribers see the child's
            // property name with the child as the sender.
            FirePropertyChanged(sender, e);
        }

        private void AttachPropertyChanged()
        {
            if (DependencyPropertyChangedService == null)
            {
                return;
            }

            DependencyPropertyChangedService.PropertyChanged += DependencyPropertyChanged;
        }

        private void DetachPropertyChanged()
        {
            if (DependencyPropertyChangedService == null)
            {
                return;
            }

            DependencyPropertyChangedService.PropertyChanged -= DependencyPropertyChanged;
        }

        #endregion Private Methods

        #region Overrides

        public override void Remove(UIElement element)
        {
            DetachObjectEventListener(element);

            base.Remove(element);
        }
        public override void Clear()
        {
            // The collection is walked for detaching before base.Clear; once it is cleared it
            // would be empty, and every child would keep this collection's handler.
            DetachObjectEventListener(this);

            base.Clear();
        }

        protected virtual void FirePropertyChanged(object sender, string propertyName)
        {
            notifyPropertyChangedHelpercf.FirePropertyChanged(sender, propertyName);
        }

        protected virtual void FirePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            notifyPropertyChangedHelpercf.FirePropertyChanged(sender, e);
        }

        /// <summary>
        /// Subscriptions are stored in the helper rather than in a field of this class, so that
        /// both FirePropertyChanged overloads reach them.
        /// </summary>
        protected virtual event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                notifyPropertyChangedHelpercf.PropertyChanged += value;
            }
            remove
            {
                notifyPropertyChangedHelpercf.PropertyChanged -= value;
            }
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            // The interface event forwards to the virtual event, so a derived class that overrides
            // its accessors also receives interface subscriptions.
            add { PropertyChanged += value; }

            remove { PropertyChanged -= value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the service subscription is removed, and only when disposing; when called
                // with false, just the base cleanup runs.
                DetachPropertyChanged();
            }

            base.Dispose(disposing);
        }

        #endregion Overrides
    }
}
