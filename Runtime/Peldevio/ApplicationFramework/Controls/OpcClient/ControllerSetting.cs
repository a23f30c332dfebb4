/*
 * Holds one setting as a fixed property name, a fixed default and a current value, and raises a
 * change notification only when the current value really changes.
 */
namespace Peldevio.ApplicationFramework.Controls.OpcClient
{
    using Common;

    public class ControllerSetting : NotifyPropertyChangedCF
    {
        private string valueBase;
        private string property;
        private string defaultValue;

        public ControllerSetting(string property, string defaultValue)
        {
            this.Property = property;
            this.DefaultValue = defaultValue;
            // Value starts equal to DefaultValue; Property and DefaultValue cannot change after
            // construction because their setters are private.
            this.Value = defaultValue;
        }
        public string Property
        {
            get { return this.property; }
            private set { this.property = value; }
        }

        public string DefaultValue
        {
            get { return this.defaultValue; }
            private set { this.defaultValue = value; }
        }

        public string Value
        {
            get { return this.valueBase; }
            set
            {
                // This is string equality by value, so assigning "10" over "10", or null over
                // null, returns early and raises no event.
                if (this.valueBase == value)
                {
                    return;
                }

                this.valueBase = value;

                this.FirePropertyChanged("Value");
            }
        }
    }
}
