using System;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Dynamics;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// A raw dynamic: its converter is a RawConverter, which hands the tag value to the property as it is.
    /// </summary>
    public class RawDynamicsBinder : DynamicsBinder
    {
        public RawDynamicsBinder(FrameworkElement frameworkElement, DependencyProperty dependencyProperty) : base(frameworkElement, dependencyProperty) { }

        protected override Type ConverterType { get { return typeof(RawConverter); } }
    }
}
