/*
 * Answers questions about types and assemblies, mostly through reflection-only loading, and hands
 * results back as remoting-friendly wrappers, since the class derives from MarshalByRefObject and
 * can be called from another AppDomain. The constructor registers a TypeDescriptor provider and
 * subscribes to the domain's reflection-only resolve event, and Dispose removes that subscription,
 * so instances should be disposed. Exported-type queries resolve an assembly, optionally filter
 * its exported types, and wrap the survivors in RemoteType objects that share one RemoteAssembly.
 * Per-type queries all go through GetTypeInternal, which decides between a reflection-only type
 * and a fully loaded one.
 */
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Core.Api.Platform;
using Core.Controls.Api.AsmMeta;
using Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeProviders;

namespace Peldevio.ApplicationFramework.Tools.TypeReference
{
    public class RemoteReflectionOnlyHelper : MarshalByRefObject, IDisposable
    {
        public RemoteReflectionOnlyHelper()
        {
            // The provider is registered against Object, so TypeDescriptor lookups on types in
            // this AppDomain go through it unless a more specific provider is registered.
            TypeDescriptor.AddProvider(new AsmMetaTypeDescriptionProviderBuilder(typeof(object))
                    .AddAttributeProvider(new AsmMetaAttributeProvider())
                    .AddAttributeProvider(new LineAttributeProvider())
                    .AddAttributeProvider(new PolylineAttributeProvider())
                    .AddAttributeProvider(new ShapeAttributeProvider())
                    .AddPropertyDescriptorProvider(new AsmPropertyDescriptorProvider())
                    .Build(),
                typeof(Object));

            // Reflection-only loading does not resolve dependencies by itself, so this handler
            // must be in place before any assembly is inspected. Each constructed instance adds
            // its own subscription, and each Dispose removes one.
            AddReflectionOnlyResolveHandler();
        }

        public override object InitializeLifetimeService()
        {
            // A null lease keeps this remoted object from being disconnected by lease expiry while
            // the caller's proxy still refers to it.
            return null;
        }

        /// <summary>
        /// Gets an array of all the public types defined in this assembly that are visible outside the assembly.
        /// </summary>
        public IRemoteType[] GetExportedTypes(string fullyQualifiedAssemblyName)
        {
            Assembly asm = ReflectionOnlyHelper.GetAssemblyFromQualifiedName(fullyQualifiedAssemblyName);
            if (asm == null)
            {
                // An unresolvable name yields an empty array rather than null, so callers can
                // iterate the result directly.
                return RemoteType.EmptyTypes;
            }

            return GetExportedTypes(asm, null);
        }

        /// <summary>
        /// Gets an array of all the public types defined in this assembly that correspond to the assemblyName
        /// and that are visible outside the assembly.
        /// </summary>
        public IRemoteType[] GetExportedTypes(AssemblyName assemblyName)
        {
            return GetExportedTypes(assemblyName, null);
        }

        /// <summary>
        /// Builds one wrapper per type in list order, all sharing the single RemoteAssembly passed
        /// in.
        /// </summary>
        private static IRemoteType[] GetExportedTypes(List<Type> types, RemoteAssembly asm)
        {
            IRemoteType[] remoteTypes = new IRemoteType[types.Count];
            for (int i = 0; i < types.Count; ++i)
            {
                Type t = types[i];
                remoteTypes[i] = new RemoteType(t, asm);
            }

            return remoteTypes;
        }

        /// <summary>
        /// Gets an array of all the public types defined in this assembly that correspond to the assemblyName
        /// and that are visible outside the assembly.
        /// </summary>
        /// <param name="match">an optional filter to pass to return certain types</param>
        public IRemoteType[] GetExportedTypes(AssemblyName assemblyName, Func<Type, bool> match)
        {
            Assembly asm;

            // With no CodeBase the assembly can only be found by name. Otherwise the file path is
            // tried first, and the full name is the fallback when the file load returns null.
            if (string.IsNullOrEmpty(assemblyName.CodeBase))
            {
                asm = ReflectionOnlyHelper.GetAssemblyFromQualifiedName(assemblyName.FullName);
            }
            else
            {
                asm = ReflectionOnlyHelper.GetAssemblyFromFile(assemblyName.CodeBase);
                if (asm == null)
                {
                    asm = ReflectionOnlyHelper.GetAssemblyFromQualifiedName(assemblyName.FullName);
                }
            }

            if (asm == null)
            {
                return RemoteType.EmptyTypes;
            }

            return GetExportedTypes(asm, match);
        }

        public IRemoteType[] GetExportedControlTypes(AssemblyName assemblyName)
        {
            // Same lookup as GetExportedTypes, with TypeSupportVerifier.IsControlType as the
            // filter, so only control types are returned.
            return GetExportedTypes(assemblyName, TypeSupportVerifier.IsControlType);
        }

        public Assembly GetAssemblyFromFile(string assemblyFilePath)
        {
            return ReflectionOnlyHelper.GetAssemblyFromFile(assemblyFilePath);
        }

        public Assembly GetAssemblyFromQualifiedName(string fullyQualifiedAssemblyName)
        {
            return ReflectionOnlyHelper.GetAssemblyFromQualifiedName(fullyQualifiedAssemblyName);
        }

        public IRemoteType GetType(string fullTypeName, string assemblyFilePath)
        {
            // GetTypeInternal can return null, for example when Assembly.GetType finds no such
            // name, and that null is passed to RemoteType unchanged.
            return new RemoteType(GetTypeInternal(fullTypeName, assemblyFilePath));
        }


        public PropertyInfo GetProperty(string typeFullName, string assemblyLocation, string propertyName)
        {
            return ReflectionOnlyHelper.GetProperty(typeFullName, assemblyLocation, propertyName);
        }

        public ConstructorInfo GetConstructor(Type reflectionOnlyType, Type[] types)
        {
            return ReflectionOnlyHelper.GetConstructor(reflectionOnlyType, types);
        }

        public IList<CustomAttributeData> GetCustomAttributes(Type reflectionOnlyType)
        {
            return ReflectionOnlyHelper.GetCustomAttributes(reflectionOnlyType);
        }

        public IList<CustomAttributeTypedArgument> GetConstructorArguments(CustomAttributeData customAttributeData)
        {
            return ReflectionOnlyHelper.GetConstructorArguments(customAttributeData);
        }

        public bool IsControlType(string fullTypeName, string assemblyFilePath)
        {
            return TypeSupportVerifier.IsControlType(GetTypeInternal(fullTypeName, assemblyFilePath));
        }

        public bool IsControlTypeSupported(string fullTypeName, string assemblyFilePath, TargetPlatform target, bool isKeyPanel, bool isDisableGapsFilteringFeatureEnabled)
        {
            var type = GetTypeInternal(fullTypeName, assemblyFilePath);
            // The type is resolved here and again inside this overload call. The result is true
            // only when both checks pass. For example, a type the verifier accepts but the service
            // reports as a gap gives false.
            var isSupportedInCF = IsControlTypeSupported(fullTypeName, assemblyFilePath, target, isKeyPanel);
            // The vNext service is built from the target platform and the feature flag, and is
            // only queried when the first check succeeds.
            ISystemGenerationService service = new vNext.SystemGenerationService(new vNext.BrandProvider(), new vNext.FeatureProvider(isDisableGapsFilteringFeatureEnabled), new vNext.TargetProvider(target));

            if (isSupportedInCF)
            {
                return service.IsSubjectConsideredGap(type) == false; // This actually checks gaps / not supported
            }

            return false;
        }

        public bool IsControlTypeSupported(string fullTypeName, string assemblyFilePath, TargetPlatform target, bool isKeyPanel)
        {
            return TypeSupportVerifier.IsTypeSupported(GetTypeInternal(fullTypeName, assemblyFilePath), target, isKeyPanel);
        }

        public bool IsAssignableFrom(string fullTypeName, string assemblyFilePath, string fullBaseTypeName, string baseAssemblyFilePath)
        {
            var type = GetTypeInternal(fullTypeName, assemblyFilePath);
            var baseType = GetTypeInternal(fullBaseTypeName, baseAssemblyFilePath);

            // The derived type is passed first and the base type second, and either may be null if
            // resolution failed.
            return TypeHelper.IsAssignableFrom(type, baseType);
        }

        public bool IsSupportedInCF(string fullTypeName, string assemblyFilePath, string propertyName, out bool isWriteable)
        {
            // isWriteable stays false on every path where the property is not found.
            isWriteable = false;

            var property = GetProperty(fullTypeName, assemblyFilePath, propertyName);
            if (property == null)
            {
                return false;
            }

            // True here only means the reflection-only lookup found the property. Writability is
            // reported separately through CanWrite.
            isWriteable = property.CanWrite;
            return true;
        }

        static void AddReflectionOnlyResolveHandler()
        {
            // The handler is attached to the current domain's static event, so it serves every
            // reflection-only load in this domain, not only this instance's.
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += ReflectionOnlyHelper.OnReflectionOnlyAssemblyResolve;
        }

        static void RemoveReflectionOnlyResolveHandler()
        {
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= ReflectionOnlyHelper.OnReflectionOnlyAssemblyResolve;
        }

        IRemoteType[] GetExportedTypes(Assembly asm, Func<Type, bool> match)
        {
            // A null result from the helper and an empty filtered list both give
            // RemoteType.EmptyTypes.
            Type[] types =  ReflectionOnlyHelper.GetExportedTypes(asm);
            if (types == null)
            {
                return RemoteType.EmptyTypes;
            }
            
            // A null match keeps every exported type.
            List<Type> filteredTypes = types
                .Where(t => match == null || match(t))
                .ToList();

            if (filteredTypes.Count == 0)
            {
                return RemoteType.EmptyTypes;
            }

            // The RemoteAssembly is only created when at least one type survives the filter.
            RemoteAssembly remoteAssembly = new RemoteAssembly(asm);
            return GetExportedTypes(filteredTypes, remoteAssembly);
        }

        /// <summary>
        /// Peldevio control types, and types whose attributes are added by a custom type descriptor,
        /// need a fully loaded type, because attributes and descriptors supplied at run time cannot
        /// be seen on a reflection-only type.
        /// </summary>
        Type GetTypeInternal(string fullTypeName, string assemblyFilePath)
        {
            // The order of checks matters. Peldevio controls skip the reflection-only lookup
            // entirely. A reflection-only type is returned only when it exists and has no
            // descriptor-added attributes. Every other case, including a reflection-only lookup
            // that returned null, falls through to a full load.
            TypeHelper helper = new TypeHelper();

            // First check if we are dealing with a dotnet core Peldevio Control type
            if (helper.IsPeldevioControl(fullTypeName, assemblyFilePath))
            {
                return GetCustomTypeInternal(fullTypeName, assemblyFilePath);
            }
            
            // The normal case...
            Type type = ReflectionOnlyHelper.GetType(fullTypeName, assemblyFilePath);
            
            if (type != null && !helper.HasAttibutesAddedByCustomTypeDescriptor(type))
            {
                return type;
            }

            return GetCustomTypeInternal(fullTypeName, assemblyFilePath);
        }
        
        Type GetCustomTypeInternal(string fullTypeName, string assemblyFilePath)
        {
            // LoadFrom loads the assembly for execution into this AppDomain, and it cannot be
            // unloaded without unloading the domain. It throws if the file cannot be loaded, while
            // GetType returns null for an unknown type name.
            Assembly assembly = Assembly.LoadFrom(assemblyFilePath);
            Type type = assembly.GetType(fullTypeName);
            return type;
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            // The disposing flag is ignored, and the handler is removed on every call. A second
            // Dispose removes nothing more once this instance's subscription is gone.
            RemoveReflectionOnlyResolveHandler();
        }

        /// <summary>
        /// Because the implementation is explicit, Dispose is only reachable through an IDisposable
        /// reference, for example a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
