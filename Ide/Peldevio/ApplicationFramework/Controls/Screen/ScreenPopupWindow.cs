/*
 * Hosts a ScreenWindow as the content of a top-level WPF window and binds the window's position,
 * size, background, resize mode and title to properties on that content. The window registers
 * itself with the momentary service when it is constructed and unregisters once it has closed.
 * Closing through the host interface asks the service to handle screen switching before the window
 * actually closes.
 */
namespace Peldevio.ApplicationFramework.Controls.Screen
{
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Controls.Screen.Momentary;
    using Peldevio.ApplicationFramework.Interfaces.Alias;

    public class ScreenPopupWindow : Window, IScreenWindowHost
    {
        public ScreenPopupWindow(ScreenWindow content)
        {
            this.Content = content;

            this.BindProperty(Window.LeftProperty, content, "WindowLeft", BindingMode.TwoWay);
            this.BindProperty(Window.TopProperty, content, "WindowTop", BindingMode.TwoWay);
            // Height and width bind one way, so the content sets the window size but resizing the
            // window does not write back to the content.
            this.BindProperty(Window.HeightProperty, content, "WindowHeight", BindingMode.OneWay);
            this.BindProperty(Window.WidthProperty, content, "WindowWidth", BindingMode.OneWay);
            this.BindProperty(Window.BackgroundProperty, content, "WindowBackground", BindingMode.TwoWay);
            this.BindProperty(Window.ResizeModeProperty, content, "ShowClose", BindingMode.TwoWay);
            this.BindProperty(Window.TitleProperty, content, "WindowTitle", BindingMode.TwoWay);

            ServiceContainerCF.GetService<IMomentaryServiceWpf>().Register(this);
        }

        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
            ServiceContainerCF.GetService<IMomentaryServiceWpf>().Unregister(this);
        }

        [DebuggerStepThrough]
        void IScreenWindowHost.Close()
        {
            // Screen switching is handled before Close, which in turn runs OnClosed and
            // unregisters this window.
            ServiceContainerCF.GetService<IMomentaryServiceWpf>().HandleSwitchingScreen();
            this.Close();
        }

        object IScreenWindowHost.Content
        {
            [DebuggerStepThrough]
            get { return this.Content; }
            [DebuggerStepThrough]
            set { this.Content = value; }
        }

        /// <summary>
        /// The path is resolved at runtime, so a misspelled property name gives a broken binding
        /// rather than a compile error.
        /// </summary>
        private void BindProperty(DependencyProperty dp, object source, string path, BindingMode bindingMode)
        {
            Binding binding = new Binding()
            {
                Source = source,
                Path = new System.Windows.PropertyPath(path),
                Mode = bindingMode,
            };

            this.SetBinding(dp, binding);
        }
    }
}
