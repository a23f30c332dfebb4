/*
 * Dynamics binder whose converter type is MessageLibraryDynamicsConverter and whose default value
 * is the empty string; it exposes the converter under that type and returns clones typed as this
 * binder.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Common.Dynamics;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    public class MessageLibraryDynamicsBinder : DynamicsBinder
    {
        public MessageLibraryDynamicsBinder() 
        {
        }

        public MessageLibraryDynamicsBinder(FrameworkElement frameworkElement, DependencyProperty dependencyProperty) : base(frameworkElement, dependencyProperty) { }

        protected override System.Type ConverterType { get { return typeof(MessageLibraryDynamicsConverter); } }

        public MessageLibraryDynamicsConverter MessageLibraryDynamicsConverter
        {
            // Yields null when the base Converter holds some other type, because the cast uses as.
            get { return this.Converter as MessageLibraryDynamicsConverter; }
            set { this.Converter = value; }
        }

        public override T Clone<T>(FrameworkElement target)
        {
            return base.Clone<T>(target) as MessageLibraryDynamicsBinder as T;
        }

        protected override object DefaultValue { get { return string.Empty; } }
    }
}
