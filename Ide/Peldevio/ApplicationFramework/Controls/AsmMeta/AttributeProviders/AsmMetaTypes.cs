using System;
using System.Collections.Generic;
using System.Reflection;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Common.Ide.AssemblyReference;

namespace Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeProviders
{
    /// <summary>
    /// Finds the counterpart of a type in the metadata assembly ("&lt;name&gt;.asmmeta.dll") beside
    /// its library, loaded reflection-only through <see cref="ReflectionOnlyHelper"/>; each type is looked up once.
    /// </summary>
    internal static class AsmMetaTypes
    {
        private static readonly Dictionary<Type, Type> s_MetaTypes = new Dictionary<Type, Type>();

        /// <summary>
        /// Returns null when the library has no metadata assembly, it cannot be read, or it has no such type.
        /// </summary>
        public static Type Find(Type type)
        {
            if (type == null || type.Assembly.IsDynamic)
            {
                return null;
            }

            lock (s_MetaTypes)
            {
                Type metaType;
                if (!s_MetaTypes.TryGetValue(type, out metaType))
                {
                    string metaPath = AsmMetaFilePath.FromAssembly(type.Assembly.Location);
                    Assembly metaAssembly = metaPath == null ? null : ReflectionOnlyHelper.GetAssemblyFromFile(metaPath);
                    metaType = metaAssembly == null ? null : metaAssembly.GetType(type.FullName, false);
                    s_MetaTypes[type] = metaType;
                }
                return metaType;
            }
        }
    }
}
