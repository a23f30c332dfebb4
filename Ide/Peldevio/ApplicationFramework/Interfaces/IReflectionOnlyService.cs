/*
 * Answers type and assembly questions through IRemoteType handles instead of loaded Type objects.
 * Types are looked up either by toolbox item or by full type name plus assembly file path.
 * Reference queries have overloads for a Type, an IRemoteType, and an IRemoteType within a given
 * AppDomain, and a Type also has separate designer and runtime variants.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IReflectionOnlyService
    {
        Assembly GetAssemblyFromQualifiedName(string fullyQualifiedAssemblyName);

        IEnumerable<IAssemblyReferenceInfo> GetReferences(Type type);
        IEnumerable<IAssemblyReferenceInfo> GetReferences(IRemoteType remoteType);
        IEnumerable<IAssemblyReferenceInfo> GetReferences(IRemoteType remoteType, AppDomain appDomain);
        IEnumerable<IAssemblyReferenceInfo> GetDesignerReferences(Type type);
        IEnumerable<IAssemblyReferenceInfo> GetRuntimeReferences(Type type);

        IRemoteType GetType(ToolboxItem toolboxItem);
        IRemoteType GetCreateType(ToolboxItem toolboxItem);
        IRemoteType GetType(string fullTypeName, string assemblyFilePath);
        IRemoteType GetCreateType(string fullTypeName, string assemblyFilePath);

        PropertyInfo GetProperty(string fullTypeName, string assemblyFilePath, string propertyName);

        IRemoteType[] GetExportedTypes(AssemblyName assemblyName);
        IRemoteType[] GetExportedControlTypes(AssemblyName assemblyName);
        IRemoteType[] GetExportedControlTypes(AssemblyName assemblyName, AppDomain appDomain);

        bool IsControlTypeSupported(IRemoteType controlType);
        /// <summary>
        /// Passed by ref, so the implementation may fill or replace the caller's list of
        /// unsupported types.
        /// </summary>
        bool IsControlSupported(object control, ref IList<Type> unsupportedTypes);
        bool IsControlType(string fullTypeName, string assemblyFilePath);
        bool IsAssignableFrom(string fullTypeName, string assemblyFilePath, string fullBaseTypeName, string baseAssemblyFilePath);
        /// <summary>
        /// As an out parameter, isWriteable is always assigned alongside the bool result.
        /// </summary>
        bool IsSupportedInCF(Type targetType, string propertyName, out bool isWriteable);
    }
}
