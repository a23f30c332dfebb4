/*
 * Extends a WPF Slider so bindings can tell when the user is dragging its thumb. When the template
 * is applied, handlers are attached to the template's Thumb. Its drag start and drag completion
 * events then set and clear the IsDragging dependency property.
 */
using log4net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Peldevio.ApplicationFramework.Controls.Media
{
    public class MediaSlider : Slider
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MediaSlider));

        /// <summary>
        /// Defaults to false, so a slider whose thumb has not been dragged reports that it is not
        /// dragging.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging", typeof(bool), typeof(MediaSlider), new FrameworkPropertyMetadata(false));


        //Description: Called when [apply template].
        public override void OnApplyTemplate()
        {
            // FindVisual fills this local through the ref parameter.
            Thumb thumb = null;

            // Retrieve the Thumb from the control's template.
            Peldevio.ApplicationFramework.Common.Utilities.ElementHelper.FindVisual<Thumb>(this, ref thumb);
            thumb.DragStarted += thumb_DragStarted;
            base.OnApplyTemplate();
           thumb.DragCompleted += thumb_DragCompleted;
        }

        //Description: Gets or sets a value indicating whether this instance is dragging.
        // Inputs:None
        // Outputs: None
        public bool IsDragging
        {
            get { return (bool)GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }
     

        void thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            log.Debug("Started to drag");
            // Set here and cleared in thumb_DragCompleted, so IsDragging stays true for the whole
            // drag.
            IsDragging = true;
        }

        void thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            log.Debug("Finished to drag");
            IsDragging = false;
        }
       
    }
}
