using System;
using System.ComponentModel;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Description of a property read from a static text of the given type, by the text's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class HelpDescriptionAttribute : DescriptionAttribute
    {
        private readonly Type textType;
        private readonly string textName;

        public HelpDescriptionAttribute(Type textType, string textName)
        {
            this.textType = textType;
            this.textName = textName;
        }

        public override string Description
        {
            get
            {
                const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                PropertyInfo property = textType.GetProperty(textName, flags);
                if (property != null)
                    return property.GetValue(null, null) as string;
                FieldInfo textField = textType.GetField(textName, flags);
                return textField != null ? textField.GetValue(null) as string : textName;
            }
        }
    }
}
