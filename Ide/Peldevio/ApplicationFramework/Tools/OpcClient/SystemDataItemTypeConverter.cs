/*
 * Adds a leading string argument, the system tag name, to the constructor arguments that the base
 * converter describes for a SystemDataItem. Each override takes the base list and inserts the
 * string at index 0, so the argument types and both sets of values stay aligned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Collections;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class SystemDataItemTypeConverter : GlobalDataItemTypeConverter
    {
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            return CreateDataItemOfType<SystemDataItem>(propertyValues);
        }

        protected override Type[] GetConstructorArgumentTypes()
        {
            List<Type> types = new List<Type>(base.GetConstructorArgumentTypes());
            // Index 0 must match the insert position in both GetConstructorArgumentValues
            // overloads, or the types and values would pair up wrongly.
            types.Insert(0, typeof(String));
            return types.ToArray();
        }

        protected override object[] GetConstructorArgumentValues(GlobalDataItem dataItem)
        {
            SystemDataItem systemDataItem = (SystemDataItem)dataItem;
            List<object> values = new List<object>(base.GetConstructorArgumentValues(dataItem));
            values.Insert(0, systemDataItem.SystemTagInfoName);
            return values.ToArray();
        }

        protected override object[] GetConstructorArgumentValues(IDictionary propertyValues)
        {
            List<object> values = new List<object>(base.GetConstructorArgumentValues(propertyValues));
            // A non-string value here throws InvalidCastException, while a null passes through as
            // null.
            values.Insert(0, (String)propertyValues["SystemTag"]);
            return values.ToArray();
        }
    }
}
