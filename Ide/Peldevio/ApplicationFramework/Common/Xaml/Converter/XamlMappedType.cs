/*
 * Pairs a mapped type with a cache of property name lookups, in which a null value records that no
 * property mapping was found.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Common.Xaml.Converter
{
    public class XamlMappedType
    {
        public XamlMappedType(Type type)
        {
            this.Type = type;
            this.MappedProperties = new Dictionary<string, string>();
        }

        public Type Type { get; private set; }

        /// <summary>
        /// Starts empty and is filled one property at a time as lookups happen.
        /// </summary>
        public Dictionary<string, string> MappedProperties { get; private set; }
    }
}
