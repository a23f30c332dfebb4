using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Alias.Entities;

namespace Peldevio.ApplicationFramework.Controls.Screen.Alias
{
    /// <summary>
    /// One alias of a screen: its name, the type name of its value and the tag used when an
    /// instance gives no value of its own.
    /// </summary>
    public class AliasDefinition : Component, INotifyPropertyChanged
    {
        private string name;
        private string dataType;
        private string defaultValue;

        public string Name
        {
            get => name;
            set => Set(ref name, value, nameof(Name));
        }

        /// <summary>
        /// Type name as Type.GetType reads it, e.g. "System.Int32".
        /// </summary>
        public string DataType
        {
            get => dataType;
            set => Set(ref dataType, value, nameof(DataType));
        }

        public string DefaultValue
        {
            get => defaultValue;
            set => Set(ref defaultValue, value, nameof(DefaultValue));
        }

        /// <summary>
        /// True when there is no default tag, the tag is unknown, or the tag's type is DataType.
        /// </summary>
        [Browsable(false)]
        public bool IsDefaultValueDataTypeMatchingDataType
        {
            get
            {
                if (string.IsNullOrEmpty(DefaultValue))
                    return true;
                var tag = Core.Api.Service.ServiceContainerCF.GetService<Core.Api.GlobalReference.IGlobalReferenceService>()
                    .GetObject<Interfaces.IGlobalDataItemBase>(DefaultValue);
                if (tag == null)
                    return true;
                return Common.Utilities.BEDATATYPEConverter.ConvertFromBEDATATYPE(tag.GlobalDataTypeOrDataTypeIfDefault).ToString() == DataType;
            }
        }

        /// <summary>
        /// Name of the dependency property field generated for the alias.
        /// </summary>
        public string GetDependencyPropertyName() => Name + "Property";

        /// <summary>
        /// A definition of the given name holding any value (System.Object) and no default tag.
        /// </summary>
        public static AliasDefinition CreateDefaultDefinition(string aliasName)
        {
            return new AliasDefinition { Name = aliasName, DataType = typeof(object).FullName };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set(ref string field, string value, string propertyName)
        {
            if (field == value)
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The definitions of a configuration; new rows made by a grid are AliasDefinitions.
    /// </summary>
    public class AliasDefinitions : OwnedList<AliasDefinition>
    {
        public AliasDefinitions(IComponent owner)
            : base(owner, typeof(AliasDefinition))
        {
        }

        /// <summary>
        /// The instance a screen uses when none of its own is named: one value per definition, each
        /// following the definition's default. No code shows its name, so it stands as named.
        /// </summary>
        public AliasInstance CreateDefaultInstance()
        {
            var instance = new AliasInstance { Name = "DefaultInstance" };
            foreach (AliasDefinition definition in this)
            {
                instance.Values.Add(new AliasValue { Name = definition.Name, Value = definition.DefaultValue, DefaultValue = definition.DefaultValue, IsDefault = true });
            }

            return instance;
        }
    }
}
