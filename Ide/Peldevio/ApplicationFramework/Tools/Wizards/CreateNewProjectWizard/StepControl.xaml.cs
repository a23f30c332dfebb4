/*
 * Code-behind for a step in the new-project wizard. It registers dependency properties for the
 * step's image, its title and subtitle texts, the image's size and a reflection's visibility, so
 * the control's markup and its users can bind or style them. Each CLR property only wraps GetValue
 * and SetValue, because XAML and bindings set dependency properties directly and would skip any
 * extra logic placed in a wrapper. Unset values fall back to the registered defaults: a null
 * image, empty texts, zero size and a collapsed reflection.
 */
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    public partial class StepControl
    {
        public StepControl()
        {
            // Loads this partial class's markup; named elements from it are not available before
            // this call.
            this.InitializeComponent();
        }


        /// <summary>
        /// The registered name must match the CLR property name so that XAML attributes and
        /// bindings resolve to this property; the default is null, meaning no image.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource",
                                                                                                    typeof(System.Windows.Media.ImageSource),
                                                                                                    typeof(Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard.StepControl),
                                                                                                    new PropertyMetadata(null));

        /// <summary>
        /// The default is string.Empty, so an unset title reads as an empty string rather than
        /// null.
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty = DependencyProperty.Register("TitleText",
                                                                                                  typeof(string),
                                                                                                  typeof(Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard.StepControl),
                                                                                                  new PropertyMetadata(string.Empty));

        /// <summary>
        /// Registered like TitleText, with its own name and an empty-string default.
        /// </summary>
        public static readonly DependencyProperty SubTitleTextProperty = DependencyProperty.Register("SubTitleText",
                                                                                                     typeof(string),
                                                                                                     typeof(Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard.StepControl),
                                                                                                     new PropertyMetadata(string.Empty));

        /// <summary>
        /// The D suffix makes the default a double; PropertyMetadata defaults must match the
        /// property type exactly, and an int 0 would make registration throw.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth",
                                                                                                   typeof(double),
                                                                                                   typeof(Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard.StepControl),
                                                                                                   new PropertyMetadata(0D));

        /// <summary>
        /// No validation callback is registered for either size, so any double is stored exactly as
        /// given.
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight",
                                                                                                    typeof(double),
                                                                                                    typeof(Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard.StepControl),
                                                                                                    new PropertyMetadata(0D));

        /// <summary>
        /// Collapsed by default, so the reflection stays hidden until a user of the control sets
        /// it.
        /// </summary>
        public static readonly DependencyProperty ReflectionProperty = DependencyProperty.Register("Reflection",
                                                                                                   typeof(Visibility),
                                                                                                   typeof(Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard.StepControl),
                                                                                                   new PropertyMetadata(Visibility.Collapsed));


        /// <summary>
        /// The cast in the getter holds because the property was registered with ImageSource as its
        /// type.
        /// </summary>
        public System.Windows.Media.ImageSource ImageSource
        {
            get
            {
                return (System.Windows.Media.ImageSource)this.GetValue(ImageSourceProperty);
            }
            set
            {
                this.SetValue(ImageSourceProperty, value);
            }
        }


        /// <summary>
        /// Because these wrappers hold no logic, values set through XAML or bindings behave the
        /// same as values set here.
        /// </summary>
        public string TitleText
        {
            get
            {
                return (string)this.GetValue(TitleTextProperty);
            }
            set
            {
                this.SetValue(TitleTextProperty, value);
            }
        }


        public string SubTitleText
        {
            get
            {
                return (string)this.GetValue(SubTitleTextProperty);
            }
            set
            {
                this.SetValue(SubTitleTextProperty, value);
            }
        }


        /// <summary>
        /// Typed as double, which matches the registration; the getter's unboxing cast would fail
        /// for any other stored type.
        /// </summary>
        public double ImageWidth
        {
            get
            {
                return (double)this.GetValue(ImageWidthProperty);
            }
            set
            {
                this.SetValue(ImageWidthProperty, value);
            }
        }


        public double ImageHeight
        {
            get
            {
                return (double)this.GetValue(ImageHeightProperty);
            }
            set
            {
                this.SetValue(ImageHeightProperty, value);
            }
        }

        /// <summary>
        /// Typed as Visibility rather than bool, so it can be bound straight to an element's
        /// Visibility without a converter.
        /// </summary>
        public Visibility Reflection
        {
            get
            {
                return (Visibility)this.GetValue(ReflectionProperty);
            }
            set
            {
                this.SetValue(ReflectionProperty, value);
            }
        }
    }
}
