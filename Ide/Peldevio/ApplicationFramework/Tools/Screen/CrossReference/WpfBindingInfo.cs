namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    using System.Windows;
    using System.Windows.Data;
    
    /// <summary>
    /// DependencyObject, DependencyProperty, Binding graph
    /// </summary>
    public class WpfBindingInfo
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="dependencyObject">DependencyObject Instance</param>
        /// <param name="dependencyProperty">DependencyProperty Instance</param>
        /// <param name="binding">Binding Instance</param>
        public WpfBindingInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty, Binding binding)
        {
            // at the first, set target dependency object
            this.DependencyObject = dependencyObject;
            // Any of the three arguments may be null, since none is checked here, so readers of
            // these properties must allow for that.
            this.DependencyProperty = dependencyProperty;
            // The properties have private setters, so each record is fixed once built and one
            // record stands for one bound property on one object.
            this.Binding = binding;
        }

        /// <summary>
        /// Dependency Object
        /// </summary>
        public DependencyObject DependencyObject { get; private set; }

        /// <summary>
        /// Dependency Property
        /// </summary>
        public DependencyProperty DependencyProperty { get; private set; }

        /// <summary>
        /// Binding
        /// </summary>
        public Binding Binding { get; private set; }
    }
}
