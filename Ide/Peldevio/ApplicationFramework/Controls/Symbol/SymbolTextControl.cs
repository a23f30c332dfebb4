/*
 * Symbol control that reuses Label's Text dependency property. Adding this type as an owner keeps
 * the same property identity, while giving it an empty-string default and marking changes as
 * affecting rendering.
 */
using System.ComponentModel;
using System.Windows;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    public class SymbolTextControl : SymbolControl
    {
        [Category("Text")]
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Dependency property for text displayed on this control.
        /// </summary>
        public static readonly DependencyProperty TextProperty;

        static SymbolTextControl()
        {
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender);

            // The metadata passed here applies only to this owner type.
            TextProperty = Label.TextProperty.AddOwner(typeof(SymbolTextControl), metadata);
        }
    }
}
