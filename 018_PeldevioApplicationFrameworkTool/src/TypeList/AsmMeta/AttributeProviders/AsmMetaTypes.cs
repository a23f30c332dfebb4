using System;
using System.Collections.Generic;
using System.Reflection;
using Peldevio.ApplicationFramework.Common.Ide.AssemblyReference;

namespace Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeProviders
{
    /// <summary>
    /// Finds the counterpart of a type in the metadata assembly ("&lt;name&gt;.asmmeta.dll") beside
    /// its library; each metadata assembly is loaded once, reflection-only.
    /// </summary>
    internal static class AsmMetaTypes
    {
        private static readonly Dictionary<string, Assembly> s_MetaAssemblies = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Returns null when the library has no metadata assembly, it cannot be read, or it has no such type.
        /// </summary>
        public static Type Find(Type type)
        {
            if (type == null || type.Assembly.IsDynamic)
            {
                return null;
            }

            string location = type.Assembly.Location;
            if (string.IsNullOrEmpty(location))
            {
                return null;
            }

            Assembly metaAssembly;
            lock (s_MetaAssemblies)
            {
                if (!s_MetaAssemblies.TryGetValue(location, out metaAssembly))
                {
                    string metaPath = AsmMetaFilePath.FromAssembly(location);
                    if (metaPath != null)
                    {
                        try
                        {
                            metaAssembly = Assembly.ReflectionOnlyLoadFrom(metaPath);
                        }
                        catch (Exception)
                        {
                            metaAssembly = null;
                        }
                    }
                    s_MetaAssemblies[location] = metaAssembly;
                }
            }

            return metaAssembly == null ? null : metaAssembly.GetType(type.FullName, false);
        }
    }
}
