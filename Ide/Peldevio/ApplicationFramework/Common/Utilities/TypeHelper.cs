namespace Peldevio.ApplicationFramework.Common.Utilities
{
    using System;
    using System.IO;
    using Peldevio.ApplicationFramework.Common.Ide;

    /// <summary>
    /// Class to manipulate types.
    /// </summary>
    public partial class TypeHelper
    {
        private const string LegacyLibraryName = "Controls";
        private const string NewLibraryName = "ControlsCF";

        /// <summary>
        /// Returns true if <paramref name="type"/> is a type defined by Peldevio.
        /// </summary>
        /// <param name="type">The type.</param>
        public static bool IsPeldevioType(Type type)
        {
            return IsPeldevioType(type.FullName);
        }

        /// <summary>
        /// Returns true if <paramref name="fullTypeName"/> is a type defined by Peldevio.
        /// </summary>
        /// <param name="fullTypeName">Fully qualified name for the type.</param>
        public static bool IsPeldevioType(string fullTypeName)
        {
            // Only the name prefix is checked, so a type named "Peldevio.X" or "Core.X" counts here
            // whatever assembly it lives in. A null name throws.
            return fullTypeName.StartsWith("Peldevio.") || fullTypeName.StartsWith("Core.");
        }

        /// <summary>
        /// Returns true if the type is a legacy Peldevio control.
        /// </summary>
        public bool IsPeldevioControl(string fullTypeName, string assemblyFile)
        {
            // The check compares only the file name without extension, so "Controls.dll" anywhere
            // on disk matches, and "ControlsCF.dll" does not.
            return TypeBelongsToAssembly(fullTypeName, assemblyFile, LegacyLibraryName);
        }

        /// <summary>
        /// Returns true if <paramref name="type"/> is a legacy Peldevio control.
        /// </summary>
        /// <param name="type">The type.</param>
        public bool IsPeldevioControl(Type type)
        {
            // Uses the assembly's file location; an assembly loaded from bytes has an empty
            // location and so never matches.
            return IsPeldevioControl(type.FullName, type.Assembly.Location);
        }

        /// <summary>
        /// Returns true if the type is a Peldevio control.
        /// </summary>
        public bool IsPeldevioControlCF(string fullTypeName, string assemblyFile)
        {
            return TypeBelongsToAssembly(fullTypeName, assemblyFile, NewLibraryName);
        }

        /// <summary>
        /// Returns true if <paramref name="type"/> is a Peldevio control.
        /// </summary>
        /// <param name="type">The type.</param>
        public bool IsPeldevioControlCF(Type type)
        {
            return IsPeldevioControlCF(type.FullName, type.Assembly.Location);
        }

        /// <summary>
        /// Returns true if <paramref name="type"/> is a Peldevio control or a Peldevio control CF.
        /// </summary>
        /// <param name="type">The type.</param>
        public bool IsPeldevioControlOrControlCF(Type type)
        {
            // Unlike the string overloads, this uses the simple assembly name rather than the file
            // name, so it also works when the location is empty.
            if (!IsPeldevioType(type.FullName))
            {
                return false;
            }

            var assemblyName = type.Assembly.GetName();
            if (assemblyName.Name == LegacyLibraryName)
            {
                return true;
            }

            return assemblyName.Name == NewLibraryName;
        }

        /// <summary>
        /// Returns true if <paramref name="type"/> has attributes added by TypeDescriptor.AddAttributes.
        /// </summary>
        public bool HasAttibutesAddedByCustomTypeDescriptor(Type type)
        {
            // Only Shape-derived types are reported; the answer comes from the base type alone,
            // not from inspecting the attributes.
            if (IsAssignableFrom(type, typeof(System.Windows.Shapes.Shape)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Both the name prefix and the file name must match; an empty file name gives an empty
        /// name and so returns false.
        /// </summary>
        private bool TypeBelongsToAssembly(string fullTypeName, string assemblyFile, string libraryName)
        {
            var assemblyName = Path.GetFileNameWithoutExtension(assemblyFile);
            if (!IsPeldevioType(fullTypeName))
            {
                return false;
            }
            return assemblyName == libraryName;
        }

        /// <summary>
        /// Compares types properly in multiple app domains and reflection only.
        /// </summary>
        public static bool IsAssignableFrom(Type type, Type baseType)
        {
            // A reflection-only type never matches a type from the normal load context, so the
            // base type is reloaded reflection-only from its own file first.
            if (type.Assembly.ReflectionOnly && !baseType.Assembly.ReflectionOnly)
            {
                // If type was loaded ReflectionOnly we need to load the base type ReflectionOnly too for correct comparison to succeed (see implementation of IsAssignableFrom for more info).
                baseType = ReflectionOnlyHelper.GetType(baseType.FullName, baseType.Assembly.Location);
            }
            return baseType.IsAssignableFrom(type);
        }
    }
}
