using System.ComponentModel;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Represents a GridViewColumn that carries a visible-by-default setting.
    /// </summary>
    public class DefaultVisibleGridViewColumn : GridViewColumn
    {
        private bool _isVisibleByDefault;
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultVisibleGridViewColumn"/> class.
        /// </summary>
        public DefaultVisibleGridViewColumn()
        {
            // Sets the field explicitly because the DefaultValue attribute only informs designers
            // and serializers; it does not initialise the property.
            this.IsVisibleByDefault = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view column is visible by default or not.
        /// </summary>
        [DefaultValue(true)]
        public bool IsVisibleByDefault
        {
            get { return this._isVisibleByDefault; }
            set { this._isVisibleByDefault = value; }
        }
    }
}
