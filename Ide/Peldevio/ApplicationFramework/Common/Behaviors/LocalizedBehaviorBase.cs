/*
 * Adds each closed LocalizedBehaviorBase<T> as an owner of FrameworkElement.LanguageProperty,
 * giving derived behaviors a Language default set from the current culture's IETF tag when the
 * type is first used.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Markup;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public abstract class LocalizedBehaviorBase<T> : Behavior<T>
        where T : DependencyObject
    {
        static LocalizedBehaviorBase()
        {
            FrameworkElement.LanguageProperty.AddOwner(typeof(LocalizedBehaviorBase<T>), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }
    }
}
