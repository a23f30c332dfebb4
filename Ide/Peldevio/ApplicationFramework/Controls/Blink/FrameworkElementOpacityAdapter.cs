/*
 * Exposes a WPF FrameworkElement's Opacity and Name through IOpacityAdapter, so code written
 * against that interface can read and change the element's opacity. Every read and write goes
 * straight to the wrapped element.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.Blink
{
    internal class FrameworkElementOpacityAdapter : IOpacityAdapter
    {
        private readonly FrameworkElement m_frameworkElement;

        public FrameworkElementOpacityAdapter(FrameworkElement frameworkElement)
        {
            m_frameworkElement = frameworkElement;
        }

        #region IOpacityAdapter Members

        double IOpacityAdapter.Opacity
        {
            get
            {
                return m_frameworkElement.Opacity;
            }
            set
            {
                // No value is cached here, so a change shows on the element at once.
                m_frameworkElement.Opacity = value;
            }
        }

        string IOpacityAdapter.Name
        {
            get
            {
                return m_frameworkElement.Name;
            }
        }

        #endregion
    }
}
