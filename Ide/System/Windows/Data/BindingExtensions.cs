/*
 * Classifies a WPF Binding by the interface its Source implements; a null Source gives false for
 * both checks.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace System.Windows.Data
{
    public static class BindingExtensions
    {
        public static bool IsMultiLanguageBinding(this Binding binding)
        {
            return binding.Source is IDesignerResourceItem;
        }

        public static bool IsTextIDBinding(this Binding binding)
        {
            return binding.Source is ITextIDDesignerResourceItem;
        }
    }
}
