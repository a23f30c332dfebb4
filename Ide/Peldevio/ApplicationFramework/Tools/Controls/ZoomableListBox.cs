namespace Peldevio.ApplicationFramework.Tools.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data;
    using System.Windows.Media;
    using System.Windows.Input;

    /// <summary>
    /// UI class that acts as a list control but also has a zoomable feature in the screens.
    /// </summary>
    [TemplatePart(Name = "PART_Slider", Type = typeof(Slider))]
    [TemplatePart(Name = "PART_ListBox", Type = typeof(ListBox))]
    public class ZoomableListBox : ItemsControl
    {
        #region DragDataIdentifier
        /// <summary>
        /// Identifier of the project item data in drag operations.
        /// </summary>
        public const string DragDataIdentifier = "projectItemData";
        #endregion

        #region Attributes

        /// <summary>
        /// These names must match the PART_ names declared in the TemplatePart attributes and used
        /// in the control template; a mismatch leaves the part null without any error.
        /// </summary>
        private const string ListBoxPart = "PART_ListBox";
        private const string SliderPart = "PART_Slider";

        private Slider slider;
        private ListBox listBox;

        /// <summary>
        /// This dependency property is used to store width of the items of any list control inorder to zoom on it.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty;

        /// <summary>
        /// This boolean value depicts if the drag operation is performed on the particular item.
        /// Ideally drag operation starts when the mouse action perfomrmed when the mouse is down on the specific
        /// list control item.
        /// </summary>
        private bool isDragging;

        /// <summary>
        /// Gets or sets a value indicating whether a drag operation is in progress.
        /// </summary>
        public bool IsDragging
        {
            get
            {
                return this.isDragging;
            }

            set
            {
                this.isDragging = value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list box object inside the zoomable list box usercontrol object.
        /// </summary>
        public ListBox ListBox
        {
            get
            {
                return this.listBox;
            }
        }

        /// <summary>
        /// Gets or sets the width of the items in the list.
        /// </summary>
        public double ItemWidth 
        {
            get { return (double)this.GetValue(ZoomableListBox.ItemWidthProperty); }
            set { this.SetValue(ZoomableListBox.ItemWidthProperty, value); }
        }

        #endregion Properties

        #region Custom Events

        /// <summary>
        /// A drag started event to define a drag started event for the list control
        /// </summary>
        public static readonly RoutedEvent DragStartedEvent;

        /// <summary>
        /// Defines the drag started event
        /// </summary>
        public event EventHandler<DragStartedEventArgs> DragStarted
        {
            add { this.AddHandler(ZoomableListBox.DragStartedEvent, value); }
            remove { this.RemoveHandler(ZoomableListBox.DragStartedEvent, value); }
        }

        /// <summary>
        /// A drag ended event to define a drag ended event for the list control.
        /// </summary>
        public static readonly RoutedEvent DragEndedEvent;

        /// <summary>
        /// Defines the drag ended event
        /// </summary>
        public event EventHandler<RoutedEventArgs> DragEnded
        {
            add { this.AddHandler(ZoomableListBox.DragEndedEvent, value); }
            remove { this.RemoveHandler(ZoomableListBox.DragEndedEvent, value); }
        }
        #endregion Custom Events

        /// <summary>
        /// Initializes static members of the <see cref="ZoomableListBox"/> class.
        /// </summary>
        static ZoomableListBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZoomableListBox), new FrameworkPropertyMetadata(typeof(ZoomableListBox)));
            // The registered default is 0.0, but the instance constructor overrides it to 15.0, so
            // every new instance starts at 15.0 unless a style or binding sets another value.
            ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(ZoomableListBox), new PropertyMetadata(0.0D));
            // Both events bubble, so a parent element can handle a drag from any ZoomableListBox
            // below it without subscribing to each instance.
            DragStartedEvent = EventManager.RegisterRoutedEvent("DragStarted", RoutingStrategy.Bubble, typeof(EventHandler<DragStartedEventArgs>), typeof(ZoomableListBox));
            DragEndedEvent = EventManager.RegisterRoutedEvent("DragEnded", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(ZoomableListBox));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoomableListBox"/> class.
        /// </summary>
        public ZoomableListBox()
        {
            this.ItemWidth = 15.0D;
        }

        /// <summary>
        /// It handles the operations such as getting the controls which are finding after creating the
        /// control template.
        /// This is one of the methods in the framework.
        /// This method gets called even the control template is changed and re-rendered.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // get the slider part from the style.
            if (this.slider == null)
            {
                this.slider = this.GetTemplateChild(SliderPart) as Slider;
            }

            // get the list box part from the style.
            if (this.listBox == null)
            {
                this.listBox = this.GetTemplateChild(ListBoxPart) as ListBox;
                if (this.listBox != null)
                {
                    // Preview events are used so the press point is recorded before the list box
                    // handles the click for selection.
                    this.listBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ListBox_MouseLeftButtonDown);
                    this.listBox.PreviewMouseMove += new MouseEventHandler(ListBox_MouseMove);
                }
            }
        }

        /// <summary>
        /// Gets the drag start point
        /// </summary>
        public Point DraggedStartPoint
        {
            get { return this.dragStartPoint; }
        }

        /// <summary>
        /// This event handler is used to get the mouse point where the mouse left button is down which will
        /// be used further to perform the drag operations.
        /// </summary>
        /// <param name="sender">
        /// This is the sender object for the event, which will be the list box control.
        /// </param>
        /// <param name="e">
        /// This will give the access to the event.
        /// </param>
        private void ListBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Positions are taken relative to the window root (null), the same reference used in
            // ListBox_MouseMove, so the two points can be compared directly.
            this.dragStartPoint = e.GetPosition(null);
        }

        /// <summary>
        /// The drag point for the drag started point
        /// </summary>
        private Point dragStartPoint;

        /// <summary>
        /// This event handler is used to get the mouse move event on the list control.
        /// This will fire the drag operation event to get the operation started.        
        /// </summary>
        /// <param name="sender">
        /// This is the sender object for the event, which will be the list box control.
        /// </param>
        /// <param name="e">
        /// This will give the access to the event.
        /// </param>
        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // This guard blocks a second drag from starting while handlers of the DragStarted
                // event are still running.
                if (!this.IsDragging)
                {
                    // Get the current mouse position                    
                    Point mousePos = e.GetPosition(null);

                    // The drag begins only after the pointer moves beyond the system drag
                    // threshold on either axis, so an ordinary click does not start a drag.
                    if (Math.Abs(mousePos.X - this.dragStartPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(mousePos.Y - this.dragStartPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        StartDrag(e);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the drag and drop event
        /// </summary>
        /// <param name="e">The data associated to the event in mouse move</param>
        private void StartDrag(MouseEventArgs e)
        {
            // The original source is usually an element inside the item template, so the walk goes
            // up the visual tree to the containing ListBoxItem; a press on empty space or the
            // scrollbar finds none and does nothing.
            ListBoxItem listBoxItem = FindAnchestor<ListBoxItem>((DependencyObject)e.OriginalSource);
            if (listBoxItem == null)
            {
                return;
            }

            // The flag is set only while DragStarted handlers run synchronously; when RaiseEvent
            // returns, the drag is treated as finished.
            isDragging = true;
            IProjectViewItem draggedItem = listBoxItem.Content as IProjectViewItem;

            // An item that is not an IProjectViewItem raises no DragStarted, but DragEnded is
            // still raised below.
            if (draggedItem != null)
            {
                DragStartedEventArgs dragStartedEventArgs = new DragStartedEventArgs(DragStartedEvent, draggedItem);
                this.RaiseEvent(dragStartedEventArgs);
            }

            isDragging = false;
            // DragEnded is raised for every drag that found a ListBoxItem, so listeners always see
            // the operation close.
            this.RaiseEvent(new RoutedEventArgs(DragEndedEvent));
        }

        /// <summary>
        /// Finds the ancestor from the given element
        /// </summary>
        /// <typeparam name="T">The type of the ancestor object</typeparam>
        /// <param name="current">The starting point</param>
        /// <returns>The required ancestor type or null if not found from the given starting point</returns>
        private static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                // The starting element itself is tested first, so it is returned when it already
                // has the requested type.
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }
    }

    /// <summary>
    /// A custom event args for a drag started event on the zoomable list control
    /// </summary>
    public class DragStartedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The data of the dragged item
        /// </summary>
        private IProjectViewItem draggedItem;

        /// <summary>
        /// Gets the data of the dragged item
        /// </summary>
        public IProjectViewItem DraggedItem
        {
            get
            {
                return draggedItem;
            }
            
            private set
            {
                draggedItem = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DragStartedEventArgs" /> class.
        /// </summary>
        /// <param name="routedEvent">The drag started routed event</param>
        /// <param name="draggedItem">The data of the dragged item</param>
        public DragStartedEventArgs(RoutedEvent routedEvent, IProjectViewItem draggedItem)
        {
            this.DraggedItem = draggedItem;
            this.RoutedEvent = routedEvent;
        }
    }
}
