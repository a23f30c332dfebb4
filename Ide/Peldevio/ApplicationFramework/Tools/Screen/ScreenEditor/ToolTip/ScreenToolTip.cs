/*
 * A WPF control used as tooltip content that describes one element: the name of its bound data
 * item, and its width and height as pixel strings. SetToolTipInfo points it at an element by
 * storing it in the Element dependency property and looking up a layout adapter. It then raises
 * change notifications for the three text properties so that bindings re-read them. Those
 * properties compute their text on every read, and change events are routed through a helper
 * object.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.ToolTip
{
    public class ScreenToolTip : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// Registers the Element dependency property and overrides the default style key, so the
        /// control's template is looked up by this type.
        /// </summary>
        static ScreenToolTip()
        {
            ElementProperty = DependencyProperty.Register("Element",
                typeof(FrameworkElement),
                typeof(ScreenToolTip));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScreenToolTip),
                new FrameworkPropertyMetadata(typeof(ScreenToolTip)));
        }

        public ScreenToolTip()
        {
            // The binder factory is resolved lazily, on the first read of DataBinding.
            propertyBinder = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
            notifyHelper = new NotifyPropertyChangedHelperCF(this);
        }

        public void SetToolTipInfo(FrameworkElement element)
        {
            Element = element;
            // The factory chooses an adapter for the element. A null result makes ElementWidth and
            // ElementHeight return empty strings.
            layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);
            // These notifications are needed because the three properties are plain getters that
            // would not otherwise signal a change.
            notifyHelper.FirePropertyChanged("DataBinding");
            notifyHelper.FirePropertyChanged("ElementWidth");
            notifyHelper.FirePropertyChanged("ElementHeight");
        }

        public virtual FrameworkElement Element
        {
            get { return (FrameworkElement)GetValue(ElementProperty); }
            set { SetValue(ElementProperty, value); }
        }

        public string DataBinding
        {
            get
            {
                // The local variable hides the lazy field. A null binder means the element has no
                // binding, so an empty string is shown.
                IPropertyBinder propertyBinder = this.propertyBinder.Value.GetPropertyBinder(Element);
                if (propertyBinder == null)
                {
                    return string.Empty;
                }
                
                return propertyBinder.GetBoundDataItemName(Element);
            }
        }

        public string ElementWidth
        {
            get
            {
                if (layoutObjectAdapter == null)
                {
                    return string.Empty;
                }
                
                // The cast to ILayoutObjectAdapterCF is what exposes Width.
                return GetFormattedPixel(((ILayoutObjectAdapterCF)layoutObjectAdapter).Width);
            }
        }

        public string ElementHeight
        {
            get
            {
                if (layoutObjectAdapter == null)
                {
                    return string.Empty;
                }

                return GetFormattedPixel(((ILayoutObjectAdapterCF)layoutObjectAdapter).Height);
            }
        }

        private string GetFormattedPixel(double size)
        {
            // For example, 120.5 becomes "120.5px". The number is formatted with the current
            // culture's decimal separator.
            return string.Format("{0}px", size);
        }
        
        /// <summary>
        /// This is an explicit interface implementation, so handlers attach through
        /// INotifyPropertyChanged and are stored on the helper, which raises the events.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                notifyHelper.PropertyChanged += value;
            }
            remove
            {
                notifyHelper.PropertyChanged -= value;
            }
        }

        public static readonly DependencyProperty ElementProperty;

        private readonly ILazy<IPropertyBinderFactory> propertyBinder;
        private readonly NotifyPropertyChangedHelperCF notifyHelper;
        private ILayoutObjectAdapter layoutObjectAdapter;
    }
}
