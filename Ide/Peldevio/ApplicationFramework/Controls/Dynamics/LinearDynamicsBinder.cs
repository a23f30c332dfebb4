using System;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Dynamics;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// A linear dynamic (size, position): its converter is a LinearConverter, which scales the tag value.
    /// </summary>
    public class LinearDynamicsBinder : DynamicsBinder
    {
        public LinearDynamicsBinder(FrameworkElement frameworkElement, DependencyProperty dependencyProperty) : base(frameworkElement, dependencyProperty) { }

        protected override Type ConverterType { get { return typeof(LinearConverter); } }
    }
}
