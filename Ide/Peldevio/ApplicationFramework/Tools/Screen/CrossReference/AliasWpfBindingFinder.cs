/*
 * Finds WPF bindings on a set of controls whose source is a given alias. The generic finder walks
 * the controls, and this class only supplies the predicate. The binding service sits behind a lazy
 * wrapper, so it is first resolved when the predicate runs.
 */
using JetBrains.Annotations;
using Core.Utilities.Assertion;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings;

namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    internal class AliasWpfBindingFinder : IFindAliasWpfBindings
    {
        private readonly IFindWpfBindings m_findWpfBindings;
        private readonly ILazy<IBindingService> m_bindingServiceLocator;

        /// <param name="findWpfBindings">A class to perform the generic search.</param>
        /// <param name="bindingServiceLocator">The service locator for the alias wpf binding finder</param>
        public AliasWpfBindingFinder([NotNull] IFindWpfBindings findWpfBindings, ILazy<IBindingService> bindingServiceLocator)
        {
            Assert.IsNotNull(findWpfBindings);
            Assert.IsNotNull(bindingServiceLocator);

            m_findWpfBindings = findWpfBindings;
            m_bindingServiceLocator = bindingServiceLocator;
        }

        public IEnumerable<WpfBindingInfo> FindAliasBindings(IEnumerable<FrameworkElement> controls, string aliasName)
        {
            // Because && short-circuits, the source description is requested only for bindings the
            // service reports as supported; the name match is exact and case-sensitive.
            var nameCheck = new Func<Binding, bool>(b =>
                m_bindingServiceLocator.Value.IsSupporting(b) && 
                m_bindingServiceLocator.Value.ProvideBindingSourceDescription(b).Name == aliasName);

            return m_findWpfBindings.FindBindings(controls, nameCheck);
        }
    }
}
