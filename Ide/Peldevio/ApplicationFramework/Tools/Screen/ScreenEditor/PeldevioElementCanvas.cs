namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Shapes;

    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.PropertyChangeHelpers;
    using Peldevio.ApplicationFramework.Controls.Screen;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Element canvas used by the screen editor that forwards property changes
    /// of its elements and supports suppression of these notifications.
    /// </summary>
    public class PeldevioElementCanvas : ElementCanvas, ISuppressPropertyChanged, INotifyPropertyChanged
    {
        // Fields
        private readonly NotifyPropertyChangedHelperCF hasPropertyChangeHelper;
        private readonly BeginEndState hasPropertyChangeSuppressBeginEndState;
        private bool hasSuppressPropertyChanged;
        private Rectangle rectangle;
        private bool hasSupressPropertyChange;

        /// <summary>
        /// Initializes a new instance of the <see cref="PeldevioElementCanvas"/> class.
        /// </summary>
        public PeldevioElementCanvas()
        {
            this.hasPropertyChangeHelper = new NotifyPropertyChangedHelperCF(this);
            this.hasPropertyChangeSuppressBeginEndState = new BeginEndState();
        }

        /// <summary>
        /// Gets or sets a value indicating whether handle property changed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HandlePropertyChanged
        {
            // The designer collection owns this flag once it exists. The local field only holds
            // the value before that, and CreateUIElementCollection passes it on to the new
            // collection.
            get => this.DesignerElementCollection != null ? this.DesignerElementCollection.HandlePropertyChanged : this.hasSuppressPropertyChanged; set {
                if (this.DesignerElementCollection != null)
                {
                    this.DesignerElementCollection.HandlePropertyChanged = value;
                }
                else
                {
                    this.hasSuppressPropertyChanged = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the select rectangle.
        /// </summary>
        /// <value>The select rectangle.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle SelectRectangle
        {
            get => this.rectangle; set => this.rectangle = value;
        }

        private void RemovePropertyChangeEvent()
        {
            if (this.DesignerElementCollection == null)
            {
                return;
            }

            ((INotifyPropertyChanged)this.DesignerElementCollection).PropertyChanged -= this.OnPropertyChanged;
        }

        private void AddPropertyChangeEvent()
        {
            if (this.DesignerElementCollection == null)
            {
                return;
            }

            ((INotifyPropertyChanged)this.DesignerElementCollection).PropertyChanged += this.OnPropertyChanged;
        }

        /// <summary>
        /// Gets the collection.
        /// </summary>
        protected DesignerUIElementCollection DesignerElementCollection => this.ElementCollection as DesignerUIElementCollection;

        /// <summary>
        /// Creates the UI element collection.
        /// </summary>
        /// <param name="logicalParent">The logical parent.</param>
        /// <returns>The UI element collection.</returns>
        protected override UIElementCollection CreateUIElementCollection(FrameworkElement logicalParent)
        {
            // Detach from the old collection before replacing it, so it no longer forwards changes
            // into this canvas. Line 102 then subscribes to the new one.
            this.RemovePropertyChangeEvent();
            // HandlePropertyChanged is still read from the old collection (or the field) here, so
            // its value carries over to the replacement.
            this.ElementCollection = new DesignerUIElementCollection(this, logicalParent, this.HandlePropertyChanged);
            this.AddPropertyChangeEvent();
            return this.DesignerElementCollection;
        }

        /// <summary>
        /// Raises the event when the property has changed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event arguments.</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes raised by the selection rectangle are not forwarded, so moving the selection
            // marker is not reported as an element change.
            if (!ReferenceEquals(sender, this.SelectRectangle))
            {
                this.FirePropertyChange(sender, e);
            }
        }

        /// <summary>
        /// Raises the event when the property has changed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event arguments.</param>
        protected virtual void FirePropertyChange(object sender, PropertyChangedEventArgs e)
        {
            // Changes are dropped until initialization has completed and while a Begin/End
            // suppression is active.
            if (this.IsInitialized && !this.hasPropertyChangeSuppressBeginEndState.IsActive)
            {
                this.hasPropertyChangeHelper.FirePropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Event handler that is raised when a property value has changed.
        /// </summary>
        protected new event PropertyChangedEventHandler PropertyChanged
        {
            // This hides the base event. Handlers are stored in the helper, which is the only
            // place FirePropertyChange raises them.
            add => this.hasPropertyChangeHelper.PropertyChanged += value; remove => this.hasPropertyChangeHelper.PropertyChanged -= value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is suppress property change event.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SupressPropertyChangeEvent
        {
            get => this.hasSupressPropertyChange; set => this.hasSupressPropertyChange = value;
        }

        #region ISupportInitialize

        /// <summary>
        /// Begins the initialization process.
        /// </summary>
        public override void BeginInit()
        {
            // Detach while initializing so changes made during loading are not forwarded. EndInit
            // attaches again.
            this.RemovePropertyChangeEvent();

            base.BeginInit();
        }

        /// <summary>
        /// Ends the initialization process.
        /// </summary>
        public override void EndInit()
        {
            // The handler is attached again before base.EndInit runs.
            this.RemovePropertyChangeEvent();
            this.AddPropertyChangeEvent();

            base.EndInit();
        }

        #endregion
        #region IDisposable

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources;
        /// <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detach so the collection no longer holds a handler pointing at this canvas.
                this.RemovePropertyChangeEvent();
            }

            base.Dispose(disposing);
        }

        #endregion
        #region ISuppressPropertyChanged

        /// <summary>
        /// While the state is active, FirePropertyChange drops every forwarded change. Each Begin
        /// is meant to be paired with an End.
        /// </summary>
        void ISuppressPropertyChanged.Begin()
        {
            this.hasPropertyChangeSuppressBeginEndState.Begin();
        }

        void ISuppressPropertyChanged.End()
        {
            this.hasPropertyChangeSuppressBeginEndState.End();
        }

        /// <summary>
        /// Reports the same state that FirePropertyChange checks.
        /// </summary>
        bool ISuppressPropertyChanged.IsSuppressed => this.hasPropertyChangeSuppressBeginEndState.IsActive;
        #endregion
        #region INotifyPropertyChanged

        /// <summary>
        /// Subscribers reaching the canvas through INotifyPropertyChanged are routed to the same
        /// helper-backed event.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add {
                this.PropertyChanged += value;
            }

            remove {
                this.PropertyChanged -= value;
            }
        }
        #endregion
    }
}
