using System;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Dynamics;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// A blink dynamic: its converter is a BoolDynamicsConverter, which maps the tag value to blink on or off.
    /// </summary>
    public class BlinkDynamicsBinder : DynamicsBinder
    {
        public BlinkDynamicsBinder(FrameworkElement frameworkElement, DependencyProperty dependencyProperty) : base(frameworkElement, dependencyProperty) { }

        protected override Type ConverterType { get { return typeof(BoolDynamicsConverter); } }
    }
}
