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

        /// <summary>
        /// Scales the element's font to the current terminal, with the rule the terminal change
        /// uses: the smaller of the two item scale factors, floored and kept at 1 or more.
        /// Without a terminal or a font the element is left as it is.
        /// </summary>
        public static void ScaleElementFontSize(FrameworkElement element)
        {
            var targetService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<Core.Api.ProjectTarget.ITargetService>();
            var terminal = targetService?.CurrentTargetInfo?.TerminalDescription as Peldevio.ApplicationFramework.Interfaces.ITerminal;
            if (terminal == null)
                return;

            var appearanceAdapterService = element.GetServiceSafe<Peldevio.ApplicationFramework.Interfaces.IAppearanceAdapterService>();
            var appearanceAdapter = appearanceAdapterService?.GetAppearanceAdapter(element);
            var fontInfo = appearanceAdapter?.GetFontInfo();
            if (fontInfo == null)
                return;

            double factor = System.Math.Min(terminal.ItemHeightScaleFactor, terminal.ItemWidthScaleFactor);
            fontInfo.FontSize = System.Math.Max(System.Math.Floor(fontInfo.FontSize * factor), 1);
            appearanceAdapter.ApplyFontInfo(fontInfo);
        }
    }
}
