/*
 * Declares a class attribute that holds one flag, AddPropertiesForFields, set by its constructor.
 * A class takes at most one, and subclasses inherit it.
 */
using System;

namespace Core.Component.Api.CodeGeneration
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class CustomTypeCodeDomSerializerOptionsAttribute : Attribute
    {
        public CustomTypeCodeDomSerializerOptionsAttribute(bool addPropertiesForFields)
        {
            AddPropertiesForFields = addPropertiesForFields;
        }

        public bool AddPropertiesForFields { get; private set; }
    }
}
