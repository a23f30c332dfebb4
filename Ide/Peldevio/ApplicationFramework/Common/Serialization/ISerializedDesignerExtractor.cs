using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    /// <summary>
    /// Provides an interface for extracting properties used by the Designer, without requiring an instance
    /// of a View type whose constructor may or may not work at design-time.
    /// </summary>
    public interface ISerializedDesignerExtractor
    {
        /// <summary>
        /// Reads a file on disk to unpack the .NET type stored within.
        /// </summary>
        /// <param name="fileName">The path to the file on disk that contains a .NET type.</param>
        /// <returns>The <see cref="Type"/> object that exists on disk, or null if no type is specified.</returns>
        Type DeserializeType(string fileName);

        /// <summary>
        /// Gets the <see cref="DisplayNameAttribute"/> on a .NET type that exists in a file on disk.
        /// Normally .NET has a way to do this type of operation, but we very selectively don't load assemblies
        /// into the design-time AppDomain for the In Project Assemblies because the appDomain is locked-in.
        /// <see cref="http://msdn.microsoft.com/en-us/library/ms165412.aspx"/>
        /// </summary>
        /// <param name="filePath">The path to the type that has the <see cref="DisplayNameAttribute"/>.</param>
        /// <returns>The name in the designer file.</returns>
        string GetNameInDesignerFile(string filePath);

        /// <summary>
        /// Sets the <see cref="DisplayNameAttribute"/> on a .NET type that exists in a file on disk without loading any
        /// In Project Assemblies into the Designer appDomain. This is used when we move the file to new location and
        /// also use the <see paramref="name"/> to specify the name in the Designer files.
        /// </summary>
        /// <param name="name">The string we want to put in the file as the new name.</param>
        /// <param name="filePath">The path to the type that has the <see cref="DisplayNameAttribute"/>.</param>
        void SetNameInDesignerFile(string name, string filePath);
    }
}
