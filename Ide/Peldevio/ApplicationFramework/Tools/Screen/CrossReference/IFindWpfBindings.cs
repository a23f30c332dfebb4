using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    /// <summary>
    /// Interface to be implemented for finding wpf bindings of given characteristics.
    /// </summary>
    internal interface IFindWpfBindings
    {
        /// <summary>
        /// Finds the wpf bindings which satisfies some criteria.
        /// </summary>
        /// <param name="elements">The framework elements to search for bindings</param>
        /// <param name="bindingValidator">The delegate used for binding criteria checking.</param>
        /// <returns>Collection of bindings satisfying the given criteria</returns>
        IEnumerable<WpfBindingInfo> FindBindings(IEnumerable<FrameworkElement> elements, Func<Binding, bool> bindingValidator);
    }
}
