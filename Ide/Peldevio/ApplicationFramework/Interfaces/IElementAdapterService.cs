/*
 * Extends the adapter service with queries about dynamics on framework elements. HasDynamics
 * accepts one element or a sequence, with the property given either as a DependencyProperty or by
 * name; SupportsDynamics offers the same combinations except a sequence with a DependencyProperty,
 * and HasMoveOrSizeDynamics checks one element without naming a property.
 */
using System.Collections.Generic;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IElementAdapterService : IAdapterService
    {
        bool SupportsDynamics(FrameworkElement frameworkElement, DependencyProperty dependencyProperty);

        bool SupportsDynamics(FrameworkElement frameworkElement, string propertyName);

        bool SupportsDynamics(IEnumerable<FrameworkElement> frameworkElements, string propertyName);

        bool HasMoveOrSizeDynamics(FrameworkElement frameworkElement);

        bool HasDynamics(FrameworkElement frameworkElement, DependencyProperty dependencyProperty);

        bool HasDynamics(IEnumerable<FrameworkElement> frameworkElements, DependencyProperty dependencyProperty);

        bool HasDynamics(FrameworkElement frameworkElement, string propertyName);

        bool HasDynamics(IEnumerable<FrameworkElement> frameworkElements, string propertyName);
    }
}
