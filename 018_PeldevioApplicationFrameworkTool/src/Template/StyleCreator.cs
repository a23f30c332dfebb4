namespace Peldevio.ApplicationFramework.Controls.Template
{
    using System.Windows;

    /// <summary>
    /// Turns an element's own property values into a style for its type (saved as a variation)
    /// and puts a style's values back on an element.
    /// </summary>
    public class StyleCreator
    {
        /// <summary>
        /// A style targeting the element's type, with a setter for each writable property whose
        /// value is set locally on the element; the element's Name is not part of a style.
        /// </summary>
        public Style CreateStyle(FrameworkElement element)
        {
            var style = new Style(element.GetType());
            LocalValueEnumerator values = element.GetLocalValueEnumerator();
            while (values.MoveNext())
            {
                DependencyProperty property = values.Current.Property;
                if (property.ReadOnly || property == FrameworkElement.NameProperty)
                {
                    continue;
                }

                style.Setters.Add(new Setter(property, element.GetValue(property)));
            }

            return style;
        }

        /// <summary>
        /// Sets each setter's value of the style (its BasedOn styles first) on the element.
        /// </summary>
        public void LoadStyle(FrameworkElement element, Style style)
        {
            if (style.BasedOn != null)
            {
                LoadStyle(element, style.BasedOn);
            }

            foreach (SetterBase setterBase in style.Setters)
            {
                if (setterBase is Setter setter && setter.Property != null)
                {
                    element.SetValue(setter.Property, setter.Value);
                }
            }
        }
    }
}
