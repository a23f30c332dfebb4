using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Alias.Entities;
using Peldevio.ApplicationFramework.Common.Collections;

namespace Peldevio.ApplicationFramework.Controls.Screen.Alias
{
    /// <summary>
    /// A named set of alias values; the screen switches between instances at run time.
    /// </summary>
    public class AliasInstance : Component, INotifyPropertyChanged
    {
        private string name;

        public string Name
        {
            get => name;
            set
            {
                if (name == value)
                    return;
                name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        /// <summary>
        /// One value per alias definition, matched by name.
        /// </summary>
        public List<AliasValue> Values { get; } = new List<AliasValue>();

        /// <summary>
        /// The run-time form of the instance that the generated screen code holds.
        /// </summary>
        public AliasInstanceCF CreateAliasInstanceCF()
        {
            return new AliasInstanceCF
            {
                Name = Name,
                Values = Values.Select(value => new AliasValueCF(value.Name, value.Value)).ToArray()
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// The instances of a configuration; new rows made by a grid are AliasInstances.
    /// </summary>
    public class AliasInstanceList : OwnedList<AliasInstance>
    {
        public AliasInstanceList(IComponent owner)
            : base(owner, typeof(AliasInstance))
        {
        }
    }

    /// <summary>
    /// The value (a tag name) an instance gives one alias.
    /// </summary>
    public class AliasValue
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string DefaultValue { get; set; }

        /// <summary>
        /// True while the value follows the definition's default.
        /// </summary>
        public bool IsDefault { get; set; }

        public void ResetToDefault()
        {
            Value = DefaultValue;
            IsDefault = true;
        }
    }
}
