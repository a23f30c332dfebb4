/*
 * Attached string property holding an element's audit trail description, defaulting to empty and
 * coerced so it never exceeds 255 characters.
 */
using System.ComponentModel;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the properties for the auditTrail.
    /// </summary>
    public static class AuditTrailProperties
    {
        #region DependencyProperty

        [DisplayName("AuditTrailDescription")]
        public static string GetAuditTrailDescription(FrameworkElement element)
        {
            return (string)element.GetValue(AuditTrailDescriptionProperty);
        }

        public static void SetAuditTrailDescription(FrameworkElement element, string value)
        {
            element.SetValue(AuditTrailDescriptionProperty, value);
        }

        public static readonly DependencyProperty AuditTrailDescriptionProperty;

        static AuditTrailProperties()
        {
            // Registered in the static constructor, so the field is set before either accessor can
            // run; the coerce callback applies to every value set.
            AuditTrailDescriptionProperty = DependencyProperty.RegisterAttached("AuditTrailDescription", typeof(string),
                typeof(AuditTrailProperties), new UIPropertyMetadata(string.Empty, null, OnCoerceValueValidate));
        }

        /// <summary>
        /// Performs validation on the value.
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="baseValue"></param>
        /// <returns></returns>
        private static object OnCoerceValueValidate(DependencyObject dependencyObject, object baseValue)
        {
            // Non-string values, null included, pass through unchanged; a 300-character text
            // becomes its first 255 characters, while 255 or fewer stay as given.
            string stringValue = baseValue as string;
            if (stringValue != null)
            {
                const int AuditTrailMessageMaximumCharacter = 255;
                if (stringValue.Length > AuditTrailMessageMaximumCharacter)
                    baseValue = stringValue.Substring(0, AuditTrailMessageMaximumCharacter);
            }

            return baseValue;
        }

        #endregion
    }
}
