using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Controls.PropertySheet
{
    /// <summary>
    /// A page of the property sheet. The sheet shows the page for an object, asks it to validate,
    /// then to apply or cancel its changes, and disposes it when the sheet closes.
    /// </summary>
    public class PropertyPage : UserControl, IDisposable
    {
        /// <summary>
        /// The help topic of the page.
        /// </summary>
        public string HelpId { get; set; }

        /// <summary>
        /// Shows the page for the object whose properties it edits.
        /// </summary>
        public virtual void Show(object propertyObject)
        {
            PropertyObject = propertyObject;
        }

        /// <summary>
        /// Shows the page for the object; defaultPropertyName names the property to start at.
        /// </summary>
        public virtual void Show(object propertyObject, string defaultPropertyName)
        {
            Show(propertyObject);
        }

        /// <summary>
        /// Writes the page's changes to the object.
        /// </summary>
        public virtual void Apply()
        {
        }

        /// <summary>
        /// True when the page's values can be applied.
        /// </summary>
        public virtual bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Drops the page's changes.
        /// </summary>
        public virtual void Cancel()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// The object the page was shown for (set by <see cref="Show(object)"/>).
        /// </summary>
        protected object PropertyObject { get; private set; }

        /// <summary>
        /// True when the text converts to a value of type T.
        /// </summary>
        protected static bool CanConvertString<T>(string text)
        {
            try
            {
                TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Selects the whole text of the text box that sent the event.
        /// </summary>
        protected static void SelectAllText(object sender)
        {
            (sender as TextBox)?.SelectAll();
        }
    }
}
