using System;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Dynamics;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// A brush dynamic: its converter is a BrushDynamicsConverter, which picks the brush for the tag value.
    /// </summary>
    public class BrushDynamicsBinder : DynamicsBinder
    {
        public BrushDynamicsBinder(FrameworkElement frameworkElement, DependencyProperty dependencyProperty) : base(frameworkElement, dependencyProperty) { }

        protected override Type ConverterType { get { return typeof(BrushDynamicsConverter); } }
    }
}
