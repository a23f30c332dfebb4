using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeConverters
{
    /// <summary>
    /// Turns the attribute data of a metadata (reflection-only) assembly into attribute instances
    /// of the types loaded in this domain, matched by full name.
    /// </summary>
    public static class CustomAttributeDataConverter
    {
        /// <summary>
        /// An attribute whose type, constructor or values cannot be matched here is left out.
        /// </summary>
        public static Attribute[] Convert(IEnumerable<CustomAttributeData> attributeData)
        {
            List<Attribute> attributes = new List<Attribute>();
            foreach (CustomAttributeData data in attributeData)
            {
                try
                {
                    Attribute attribute = Convert(data);
                    if (attribute != null)
                    {
                        attributes.Add(attribute);
                    }
                }
                catch (Exception)
                {
                }
            }
            return attributes.ToArray();
        }

        private static Attribute Convert(CustomAttributeData data)
        {
            Type attributeType = ToLoadedType(data.Constructor.DeclaringType);
            if (attributeType == null)
            {
                return null;
            }

            ParameterInfo[] metaParameters = data.Constructor.GetParameters();
            ConstructorInfo constructor = attributeType.GetConstructors().FirstOrDefault(c =>
                c.GetParameters().Select(p => p.ParameterType.FullName)
                    .SequenceEqual(metaParameters.Select(p => p.ParameterType.FullName)));
            if (constructor == null)
            {
                return null;
            }

            ParameterInfo[] parameters = constructor.GetParameters();
            object[] arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                arguments[i] = ToValue(data.ConstructorArguments[i], parameters[i].ParameterType);
            }
            Attribute attribute = (Attribute)constructor.Invoke(arguments);

            foreach (CustomAttributeNamedArgument namedArgument in data.NamedArguments)
            {
                string name = namedArgument.MemberInfo.Name;
                PropertyInfo property = attributeType.GetProperty(name);
                if (property != null)
                {
                    property.SetValue(attribute, ToValue(namedArgument.TypedValue, property.PropertyType), null);
                    continue;
                }
                FieldInfo field = attributeType.GetField(name);
                if (field != null)
                {
                    field.SetValue(attribute, ToValue(namedArgument.TypedValue, field.FieldType));
                }
            }
            return attribute;
        }

        private static object ToValue(CustomAttributeTypedArgument argument, Type targetType)
        {
            object value = argument.Value;
            if (value == null)
            {
                return null;
            }

            Type typeValue = value as Type;
            if (typeValue != null)
            {
                return ToLoadedType(typeValue);
            }

            ReadOnlyCollection<CustomAttributeTypedArgument> elements = value as ReadOnlyCollection<CustomAttributeTypedArgument>;
            if (elements != null)
            {
                Type elementType = targetType.IsArray ? targetType.GetElementType() : typeof(object);
                Array array = Array.CreateInstance(elementType, elements.Count);
                for (int i = 0; i < elements.Count; i++)
                {
                    array.SetValue(ToValue(elements[i], elementType), i);
                }
                return array;
            }

            if (targetType.IsEnum)
            {
                return Enum.ToObject(targetType, value);
            }
            return value;
        }

        /// <summary>
        /// Finds the type of the same full name among the assemblies loaded for execution.
        /// </summary>
        public static Type ToLoadedType(Type metaType)
        {
            if (metaType == null)
            {
                return null;
            }
            Type type = Type.GetType(metaType.AssemblyQualifiedName, false);
            if (type != null && !type.Assembly.ReflectionOnly)
            {
                return type;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(metaType.FullName, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
