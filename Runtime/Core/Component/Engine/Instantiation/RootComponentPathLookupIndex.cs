/*
 * Resolves dotted object paths that start at one named root component, reading public fields and
 * properties by reflection. The first segment must equal the root name, and each later segment
 * reads a member of the previous result. A failed step logs an error and gives null. The root
 * component service registers one of these as the default index for each component it creates.
 */
#region using directive

using System;
using System.Reflection;

using Core.Api.GlobalReference;
using Core.Utilities.Assertion;

using log4net;

#endregion using directive

namespace Core.Component.Engine.Instantiation
{
    internal sealed class RootComponentPathLookupIndex : IPathLookupIndex
    {
        public RootComponentPathLookupIndex(string rootName, object rootComponent)
        {
            Assert.IsNotNull(rootName, "The value cannot be null");
            Assert.IsNotNull(rootComponent, "The value cannot be null");

            m_RootName = rootName;
            m_RootComponent = rootComponent;
        }

        string IPathLookupIndex.RootName
        {
            get
            {
                return m_RootName;
            }
        }

        T IPathLookupIndex.GetObject<T>(string path)
        {
            Assert.IsNotNullOrEmpty(path, "The value cannot be null or an empty string");

            // A whole path equal to the root name returns the root without splitting. The as-cast
            // gives null when the root is not a T.
            if (path.Equals(m_RootName))
            {
                return m_RootComponent as T;
            }

            object obj = GetObject(path);
            // A failed walk and a result of another type both come back as null rather than
            // throwing.
            if (!(obj is T))
            {
                return null;
            }

            return (T) obj;
        }

        /// <summary>
        /// includeMembers is not used, so at most the root itself is returned and objects reached
        /// through its members never are.
        /// </summary>
        T[] IPathLookupIndex.GetObjects<T>(bool includeMembers)
        {
            if (m_RootComponent is T)
            {
                return new[] { (T) m_RootComponent };
            }

            return new T[] { };
        }

        private static string[] SplitObjectPath(string objectPath)
        {
            if (string.IsNullOrEmpty(objectPath))
            {
                throw new InvalidOperationException();
            }

            return objectPath.Split('.');
        }

        private object GetObject(string path)
        {
            string[] rgpath = SplitObjectPath(path);
            object obj = null;
            int i = 0;
            // For "Root.A.B" with root name "Root", the first segment selects the root, then A is
            // read from it and B from that value. A first segment other than the root name leaves
            // obj null, so the next segment logs and stops the walk.
            foreach (string seg in rgpath)
            {
                if (i == 0)
                {
                    if (string.Compare(seg, m_RootName, StringComparison.Ordinal) == 0)
                    {
                        obj = m_RootComponent;
                    }
                    i++;
                }
                else if (obj != null)
                {
                    obj = GetValue(obj, seg);
                    if (obj == null)
                    {
                        Log.Error(StringExtensions.CurrentCultureFormat("Object couldn't be found: {0}", path));
                    }
                    i++;
                }
                else
                {
                    Log.Error(StringExtensions.CurrentCultureFormat("Object couldn't be found: {0}", path));
                    break;
                }
            }

            return obj;
        }

        private static object GetValue(object source, string propertyName)
        {
            Type type = source.GetType();

            // Public fields are tried before public properties, and names are case-sensitive. A
            // member found by neither gives null.
            FieldInfo field = type.GetField(propertyName);
            if (field != null)
            {
                return field.GetValue(source);
            }

            PropertyInfo property = type.GetProperty(propertyName);
            if (property != null)
            {
                return property.GetValue(source, null);
            }

            return null;
        }

        private readonly string m_RootName;
        private readonly object m_RootComponent;

        private static readonly ILog Log = LogManager.GetLogger(typeof(RootComponentPathLookupIndex));
    }
}

/* RootComponentPathLookupIndex.cs */
