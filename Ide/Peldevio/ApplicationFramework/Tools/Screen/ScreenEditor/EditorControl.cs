/*
 * Hosts the screen being edited in a headered content control whose Height is ClientHeight plus
 * CaptionHeight when the caption is shown, and ClientHeight alone when it is hidden. The change
 * callbacks of the ClientHeight and IsCaptionVisible dependency properties and the CaptionHeight
 * setter all call UpdateHeight. The editing canvas and its client container are looked up by name
 * inside the Content element on first use. AttachCanvas and DetachCanvas move the canvas into and
 * out of that container. CaptionHeight changes are also reported through an INotifyPropertyChanged
 * event kept in a helper.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Controls.Screen;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    public class EditorControl : System.Windows.Controls.HeaderedContentControl, INotifyPropertyChanged
    {
        #region Public Dependency Properties

        public static readonly DependencyProperty ClientHeightProperty;

        public static readonly DependencyProperty IsCaptionVisibleProperty;

        #endregion Public Dependency Properties

        #region Private Fields

        private double captionHeight;
        private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelperCf;
        private ElementCanvas canvas;
        private Canvas clientContainerField;

        #endregion Private Fields

        #region Constructor

        static EditorControl()
        {
            // The default is 0.0, and every change recomputes Height through
            // OnClientHeightChanged.
            ClientHeightProperty = DependencyProperty.Register("ClientHeight", typeof(double), typeof(EditorControl),
                                                               new UIPropertyMetadata(0.0, OnClientHeightChanged));

            // AffectsMeasure makes a caption toggle run layout measurement again, in addition to
            // the callback that recomputes Height.
            IsCaptionVisibleProperty = DependencyProperty.Register("IsCaptionVisible", typeof(bool), typeof(EditorControl),
                                                                   new FrameworkPropertyMetadata(false,
                                                                                                 FrameworkPropertyMetadataOptions.AffectsMeasure,
                                                                                                 OnIsCaptionVisibleChanged));

            // Sets the default style key to this type, so that a style keyed on EditorControl
            // supplies its look.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(EditorControl),
                                                                      new FrameworkPropertyMetadata(typeof(EditorControl)));
        }

        public EditorControl()
        {
            notifyPropertyChangedHelperCf = new NotifyPropertyChangedHelperCF(this);

            // Setting through the property already computes Height: with the defaults, caption
            // hidden and ClientHeight 0.0, Height becomes 0.
            CaptionHeight = 18.0;
        }
        #endregion Constructor

        /// <summary>
        /// Is the caption visible visible
        /// </summary>
        /// <value>
        /// <c>true</c> if the title is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsCaptionVisible
        {
            get { return (bool)GetValue(IsCaptionVisibleProperty); }
            set { SetValue(IsCaptionVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the height of the caption.
        /// </summary>
        /// <value>The height of the caption.</value>
        public double CaptionHeight
        {
            get
            {
                return captionHeight;
            }
            set
            {
                // Unlike the dependency properties, this setter has no equality check: assigning
                // the same value again still recomputes Height and raises PropertyChanged.
                captionHeight = value;
                UpdateHeight();
                notifyPropertyChangedHelperCf.FirePropertyChanged(nameof(CaptionHeight));

            }
        }

        #region Public Property

        public double ClientHeight
        {
            get { return (double)GetValue(ClientHeightProperty); }
            set { SetValue(ClientHeightProperty, value); }
        }

        public void AttachCanvas()
        {
            // The Contains check makes repeated calls harmless; adding the canvas a second time
            // would throw, because an element can have only one visual parent.
            if (clientContainer.Children.Contains(Canvas))
            {
                return;
            }

            clientContainer.Children.Add(Canvas);
        }

        public Canvas DetachCanvas()
        {
            // The same cached canvas instance is returned, so a caller can host it elsewhere and
            // later put it back with AttachCanvas.
            clientContainer.Children.Remove(Canvas);
            return Canvas;
        }

        #endregion Public Property

        #region Xaml Named Parts

        public ElementCanvas Canvas
        {
            get
            {
                if (canvas == null)
                {
                    // Content must be a FrameworkElement whose name scope holds an element named
                    // PART_Canvas; a null result is not cached, so it is looked up again on the
                    // next access.
                    canvas = ((FrameworkElement)Content).FindName("PART_Canvas") as ElementCanvas;
                }

                return canvas;
            }
        }

        private Canvas clientContainer
        {
            get
            {
                if (clientContainerField == null)
                {
                    // Same lookup as Canvas, here for the container named PART_Client that parents
                    // the canvas.
                    clientContainerField = ((FrameworkElement)Content).FindName("PART_Client") as Canvas;
                }

                return clientContainerField;
            }
        }

        #endregion Xaml Named Parts

        #region Property Changes

        private static void OnClientHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var custom = d as EditorControl;
            if (custom != null)
            {
                custom.UpdateHeight();
            }
        }

        private static void OnIsCaptionVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EditorControl)d).UpdateHeight();
        }

        private void UpdateHeight()
        {
            if (IsCaptionVisible)
            {
                // For example, ClientHeight 300 and CaptionHeight 18 give a Height of 318 with the
                // caption shown, and 300 without it.
                Height = ClientHeight + CaptionHeight;
            }
            else
            {
                Height = ClientHeight;
            }
        }

        #endregion Property Changes

        #region INotifyPropertyChanged Members

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            // Subscribers are stored in the helper, which the CaptionHeight setter uses to raise
            // the event.
            add { notifyPropertyChangedHelperCf.PropertyChanged += value; }
            remove { notifyPropertyChangedHelperCf.PropertyChanged -= value; }
        }

        #endregion
    }
}
